/*
 * Shows one background object to match the sin type of the current campaign map node. Start hides
 * all five, and SetupBg then activates the matching one.
 */
using UnityEngine;

public class BGManager : SingletonMonoBehaviour<BGManager>
{
    [SerializeField] private GameObject Gluttony;
    
     [SerializeField] private GameObject Greed; 

     [SerializeField] private GameObject Lust;

     [SerializeField] private GameObject Wrath; 
     
      [SerializeField] private GameObject Heresy;

     private void Start()
     {
         Gluttony.SetActive(false);
         Greed.SetActive(false);
         Lust.SetActive(false);
         Wrath.SetActive(false);
         Heresy.SetActive(false);
     }

     public void SetupBg()
     {
         // Reads the sin type from the current node in the campaign map progress.
         var t = GameData.Current.CampaignData.MapProgressData.CurrentNodeData.NodeSinType;

         // Any sin type not listed below leaves Gluttony as the shown background.
         GameObject obj = Gluttony;
         
         switch (t)
         {
             case SinType.Gluttony:
                 obj = Gluttony;
                 break;
             
             case SinType.Greed:
                 
                 obj = Greed;
                 break;
             
             case SinType.Lust:
                
                 obj = Lust;
                 break;
             
             case SinType.Wrath:
                
                 obj = Wrath;
                 break;
             
             case SinType.Heresy:
                
                 obj = Heresy;
                 break;
         }
        
                obj.SetActive(true);

     }
}
