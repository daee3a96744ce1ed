/*
 * Appends text to a log file for each profile and can write a snapshot of resource amounts into
 * it. AppendToFileLog reads the whole file, adds a newline and the text, and writes everything
 * back. WriteResourcesLog lists each resource type except Undefined and Unspecified. With campaign
 * data it prints campaign and main base amounts as "campaign / base", otherwise the campaign
 * starting amount.
 */
using System;
using System.Linq;
using System.Text;
using Tools;
using UnityEngine;

public static class LogToFile
{
	private static StringBuilder _stringBuilder = new StringBuilder();
	
	public static void AppendToFileLog(string logText)
	{
		// The path comes from the current profile's save file name, so PlayerProfileData.Instance
		// and its save data must already exist.
		string filePath = ApplicationPlatform.GetLogFilePath(PlayerProfileData.Instance.SaveGameData.SaveFileFirstName);
		string existingLog = ApplicationPlatform.ReadTextFromFile(filePath);
		ApplicationPlatform.WriteTextToFile(filePath, existingLog + "\n" + logText);
	}

	public static void WriteResourcesLog(string logHeader)
	{
		// The builder is static and shared, so it is cleared first and calls must not overlap.
		_stringBuilder.Clear();
		
		var campaignData = CampaignHelper.CampaignData;
		// Undefined and Unspecified are skipped.
		var resources = ((ResourceType[]) Enum.GetValues(typeof(ResourceType)))
			.Where(resourceType => resourceType != ResourceType.Undefined && resourceType != ResourceType.Unspecified);

		_stringBuilder.AppendLine(logHeader);
		
		foreach (var resourceType in resources)
		{
			_stringBuilder.Append($"  {resourceType}:");
			
			if (campaignData != null)
			{
				_stringBuilder.AppendLine($" {ResourcesHelper.GetCampaignCurrentResourceAmount(resourceType)} / {ResourcesHelper.GetMainBaseCurrentResourceAmount(resourceType)}");
			}
			else
			{
				_stringBuilder.AppendLine($" {ResourcesHelper.GetCampaignStartingResource(resourceType)}");
			}
		}
		
		AppendToFileLog(_stringBuilder.ToString());
	}
}
