/*
 * Runs the wolf encounter. GoToWolfScene moves the player onto this object's transform and shows
 * the instructions in English and Lakota. When WolfKill reports the pack dead, AllWolvesDead
 * scores the hunt from the arrows fired, and its message's callback sends the player to the herb
 * path and records the new hunt stage.
 */
using UnityEngine;

public class WolfScene : MonoBehaviour {
    private string wolfText = "The rabid wolves have chased you up a tree!!!\nYou cannot get down until you have killed the entire pack with your bow and arrow.\n\nYou can aim the arrow with the i/j/k/l keys.\n(i = point up, k = point down, j = point left, l = point right)\nPress the control key to fire the arrow.\nYou can move around in the branches a little by using the arrow keys,\nbut you cannot get down while the wolves are waiting for you below.\n\nIf you need a reminder of what keys to use, press '?'.\n";
    private string wolfTextLakota = "Šuŋgmánitu tȟáŋka gnaškíŋyaŋ kiŋ ničhúwapi čha čháŋ waŋ ayáli!\nIyúha wahíŋkpe uŋ wowíčhayasote šni haŋní, yaglíyaču oyákihi šni.\n\nWínaȟtagye él, i/j/k/l uŋ awíčhayapaha oyákihi.\n(i = waŋkátakiya, k = khútakiya, j = čhatkáyatakiyaleft, l = išláyatakiya)\nToháŋl wahíŋkpe kiŋ iyáyeyayiŋ kte kiŋ, “control” apákpi yo/ye..\nČhaŋwáŋkal alétka óhaŋ yaškáŋškaŋ oyákihi éyaš toháŋyaŋ šuŋgmánitu\ntȟáŋka kiŋ wičháyakte šni heháŋyaŋ yaglíyaču oyákihi šni.\n\nWínaȟtagye kiŋ tóškhe ilágyaya oyákihi kiŋ éyaktuŋže háŋtaŋš, ’?’ apákpi yo/ye.\n";
    private string killedPackWithExtraArrowsText = "Congratulations! You have elimated all of the rabid wolves.\nYou have received 100 points plus {0} points for only using {1} arrows.\nNow you can jump down from the tree and continue your search for the herbs";
    private string killedPackWithExtraArrowsTextLakota = "Wašté yeló/kštó! Šuŋgmánitu tȟáŋka kiŋ iyúha wowíčhayasote.\nWóiglamna 100 niglámna. Na agná wahíŋkpe {1} ečéla núŋ čha akáb {0} niglámna.\nČha waná khúl yaglíyaču na héčhena pȟežúta olé omáyani oyákihi.";
    private string killedPackText = "Congratulations! You have elimated all of the rabid wolves.\nYou have received 100 points.\nNow you can jump down from the tree and continue your search for the herbs";
    private string killedPackTextLakota = "Wašté yeló/kštó! Šuŋgmánitu tȟáŋka kiŋ iyúha wowíčhayasote.\nWóiglamna 100 niglámna.\nČha waná khúl yaglíyaču na héčhena pȟežúta olé omáyani oyákihi.";
    private string helpText = "Move with cursor keys or w/a/s/d.\nAim arrow with i/j/k/l.\nFire arrow with control key.";

	// Use this for initialization
	void Start () {}

    /// <summary>
    /// Called from WolfManager.StartWolfScene when the wolves are alive; the player takes this
    /// object's position and rotation.
    /// </summary>
    public void GoToWolfScene() {
        GameObject player = GameObject.FindWithTag("Player");
        player.transform.position = transform.position;
        player.transform.rotation = transform.rotation;

        GameHUD.TheGameHUD().PutFullScreenText(wolfText, wolfTextLakota, null);
        GameHUD.TheGameHUD().SetHelpText(helpText);
    }

    public void AllWolvesDead() {
        // The count is read first and then reset, so the next hunt counts from zero.
        int arrowsFired = Arrow.ArrowsFired();
        Arrow.ResetArrowsFired();

        GameHUD gameHUD = GameHUD.TheGameHUD();

        GameState gameState = GameState.TheState();
        // Example: 7 wolves at 5 arrows each allow 35 arrows; firing 30 gives a bonus of 5 * 5 =
        // 25, so the score rises by 125. Firing 35 or more adds only 100.
        int arrowAllowance = gameState.currentNumberOfWolves * gameState.currentNumberOfArrowsPerWolf;
        if (arrowsFired < arrowAllowance) {
            int bonusPoints = 5 * (arrowAllowance - arrowsFired);
            gameState.score += 100 + bonusPoints;
            // In both texts, {0} is filled with the bonus points and {1} with the arrows fired.
            gameHUD.PutFullScreenText(string.Format(killedPackWithExtraArrowsText, bonusPoints, arrowsFired), 
                                      string.Format(killedPackWithExtraArrowsTextLakota, bonusPoints, arrowsFired), 
                                      MovePlayerToHerbPath);
        } else {
            gameState.score += 100;
            gameHUD.PutFullScreenText(killedPackText, 
                                      killedPackTextLakota, 
                                      MovePlayerToHerbPath);
        }
    }

    /// <summary>
    /// Passed as the callback of the final message. It moves the player to the "HerbPathStart"
    /// object, restores the default help text, and records GoingToHerbPatch, which RestoreGameData
    /// uses to rebuild this point. The path name must match a path known to ConstrainToPath.
    /// </summary>
    static void MovePlayerToHerbPath() {
        GameObject player = GameObject.FindWithTag("Player");
        GameObject herbPath = GameObject.FindWithTag("HerbPathStart");
        player.transform.position = herbPath.transform.position;
        player.transform.rotation = herbPath.transform.rotation;
        GameHUD.TheGameHUD().RestoreDefaultHelpText();
        GameState.TheState().herbHuntStage = GameState.HerbHuntStage.GoingToHerbPatch;
        player.GetComponent<ConstrainToPath>().SetCurrentPath("Wolves To Flowers Path");
    }
}
