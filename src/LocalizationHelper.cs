/// <summary>
/// Builds localization tags from enum member names; for example, ResourceType member X gives
/// Lore/ResourceType_X_description. Renaming an enum member changes the tag that gets looked up.
/// </summary>
public static class LocalizationHelper
{
    public static string GetSinTypeNameLocalizationTag(SinType sinType)
    {
        return $"Lore/SinType_{sinType}_name";
    }
    
    public static string GetSinTypeDescriptionLocalizationTag(SinType sinType)
    {
        return $"Lore/SinType_{sinType}_description";
    }
    
    public static string GetResourceTypeNameLocalizationTag(ResourceType resourceType)
    {
        return $"Lore/ResourceType_{resourceType}_name";
    }
    
    public static string GetResourceTypeDescriptionLocalizationTag(ResourceType resourceType)
    {
        return $"Lore/ResourceType_{resourceType}_description";
    }
}
