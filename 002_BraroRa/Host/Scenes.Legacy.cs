// The legacy tk2d front end: the menu scene `_main` (reached from the boot through Logo's animation event
// GoMain) with its data loader (MainGameManager: the key and the tables, which the title path loads otherwise),
// the volume sliders of its option panel and the ID registration of the endless ranking, and the
// opening intro `_openning` that the menu loads additively. Scene content: the endless board's urls (scene
// fields; any host name, mapped onto the server stand-in's endless_* paths), the intro's seven steps, blank,
// and the panels that start hidden: the ID's confirmation, the alert (with its message and Close) and the popups
// the back button opens or waits on;
// the ID field's filter (IdInputManager) on the ID's own input.
using System.Collections.Generic;
using UnityEngine;

namespace BraroRa.Host
{
    public static partial class Scenes
    {
        const string EndlessServer = "http://endless.gamedata.example/";

        static partial void AddLegacy(Dictionary<string, string[]> managers, Dictionary<string, string> holds)
        {
            managers["_main"] = new[] { "MainManager", "MenuController", "MainGameManager", "VolumeController", "IDMaker", "IdInputManager" };
            managers["_openning"] = new[] { "OpenningManager" };
            holds["MenuController.go_Credit"] = "Credit";
            holds["MenuController.go_Rank"] = "RankingManager";
            holds["MenuController.ResetPopup"] = "ResetPopup";
            StandIn.SceneContent += LegacyContent;
        }

        static void LegacyContent(MonoBehaviour mb)
        {
            if (mb is ScoreManager score)
            {
                score.PostUrl = EndlessServer + "endless_post";
                score.GetUrl = EndlessServer + "endless_rank";
            }
            else if (mb is IDMaker maker)
            {
                maker.CheckUrl = EndlessServer + "endless_check";
                maker.go_Warning = Hidden(mb, "go_Warning");   // the name's confirmation, shown once it is free
            }
            else if (mb is AlertPopup alert)
            {
                alert.go_Alert = Hidden(mb, "go_Alert");    // shown with its message, hidden on Close
                alert.txt_Message = In<tk2dTextMesh>(alert.go_Alert, "txt_Message");
                alert.btn_Close = In<tk2dUIItem>(alert.go_Alert, "btn_Close");
            }
            else if (mb is IdInputManager filter)
                filter.input_Text = ((IDMaker)Object.FindObjectOfType(typeof(IDMaker))).input_Text;
            else if (mb is OpenningManager intro)
            {
                intro.comment = new[] { "", "", "", "", "", "", "" };
                intro.CameramovePosition = new Vector3[7];
            }
            // Popups the back button opens or waits on start hidden (GameDataManager.BackButtonCheck).
            else if (mb is GameDataManager data)
                data.EXIT_Popup = Hidden(mb, "EXIT_Popup");
            else if (mb is Cross_WorldMapManager world)
            {
                world.Pvp_Talk = Hidden(mb, "Pvp_Talk");
                world.Upgrade_Popup = Hidden(mb, "Upgrade_Popup");
            }
        }

        static GameObject Hidden(MonoBehaviour owner, string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.parent = owner.transform;
            return go;
        }

        // A part the scene keeps inside a panel: a child of that name holding the given engine or plug-in type.
        static T In<T>(GameObject panel, string name) where T : Component
        {
            return panel.transform.Find(name).GetComponent<T>();
        }
    }
}
