/*
 * Builds the level's UI prefab in code and wires every button, pedal and field that HUD,
 * UISettlement, OperationControl and UIAdapater read. Each object is created under the root and
 * filled, then deactivated, so the registered prefab starts with HUD, the revive and fail panels
 * and Settlement hidden. UISettlement is added before the fail panel's buttons because those
 * buttons bind its methods. HUD and UIAdapater both end up holding that same settlement instance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

static partial class Scenes
{
    /// <summary>
    /// The level's UI prefab "UI/Canvas": the root carries UIAdapater; HUD (inactive until the
    /// countdown ends) holds the level texts and the revive and fail panels; Settlement and the
    /// pedals of OperationControl sit beside it.
    /// </summary>
    static void Canvas()
    {
        GameObject root = Prefab("UI/Canvas", "Canvas");
        GameObject hudGo = Go("HUD", root.transform);
        GameObject setGo = Go("Settlement", root.transform);
        GameObject opGo = Go("OperationControl", root.transform);
        // h is the parent of every HUD child below, including the revive and fail panels, so all
        // of them hide and show with the HUD object.
        Transform h = hudGo.transform;

        HUD hud = hudGo.AddComponent<HUD>();
        // Four countdown frames, which Blanks names CountDown0 to CountDown3.
        hud.countDownSprites = Blanks("CountDown", 4);
        hud.txtLevel = Txt("Level", h);
        hud.levelInfoGO = hud.txtLevel.gameObject;
        hud.txtQuestTip = Txt("QuestTip", h);
        // Hidden deactivates the text's object and returns it, so the GO field and the text share
        // one object that starts hidden.
        hud.questTipGO = Hidden(hud.txtQuestTip);
        hud.txtRemainTime = Txt("RemainTime", h);
        hud.remainTimeGO = hud.txtRemainTime.gameObject;
        hud.txtDistance = Txt("Distance", h, "0.00 km");
        hud.distanceGO = hud.txtDistance.gameObject;
        hud.txtBestDistance = Txt("BestDistance", h);
        hud.bestDistanceGO = Hidden(hud.txtBestDistance);
        hud.txtSpeedTime = Txt("SpeedTime", h);
        hud.speedTimeGO = Hidden(hud.txtSpeedTime);
        hud.txtExtraInfo = Txt("ExtraInfo", h);
        hud.extraInfoGO = Hidden(hud.txtExtraInfo);
        hud.txtGold = Txt("Gold", h, "0");
        hud.goldGO = Hidden(hud.txtGold);
        hud.windGO = Hidden(Txt("Wind", h, "WIND"));
        hud.coinEffectGO = Hidden(Txt("CoinEffect", h, "+1"));
        hud.crashEffectGO = Hidden(Txt("CrashEffect", h, "CRASH!"));

        Image bar = Img("Progress", h);
        // HUD reads this width back as BarWidth, so the cursor and the stage flags are placed
        // between x 0 and 400 along the bar.
        bar.rectTransform.sizeDelta = new Vector2(400, 20);
        hud.progressGO = Hidden(bar);
        // The cursor is a child of the bar, so it hides and shows with progressGO.
        hud.txtCursor = Txt("Cursor", bar.transform, "0%");

        hud.revivePanel = Go("Revive", h);
        Txt("Title", hud.revivePanel.transform, "REVIVE? Watch a video");
        hud.txtReviveTime = Txt("Time", hud.revivePanel.transform);
        Labeled("Revive", hud.revivePanel.transform, hud.OnRevive);
        hud.revivePanel.SetActive(false);

        hud.failPanel = Go("Fail", h);
        Txt("Title", hud.failPanel.transform, "FAILED");
        // Created here, ahead of the Settlement texts, because the fail panel's Retry button binds
        // settlement.OnRetry and needs the instance.
        UISettlement settlement = setGo.AddComponent<UISettlement>();
        Labeled("Retry", hud.failPanel.transform, settlement.OnRetry);
        Labeled("Home", hud.failPanel.transform, UISettlement.GoHome);
        hud.failPanel.SetActive(false);

        Txt("Title", setGo.transform, "RESULT");
        settlement.txtPrize = Txt("Prize", setGo.transform);
        settlement.txtDistance = Txt("Distance", setGo.transform);
        Labeled("Next", setGo.transform, settlement.OnNext);
        Labeled("Retry", setGo.transform, settlement.OnRetry);
        Labeled("Home", setGo.transform, UISettlement.GoHome);
        setGo.SetActive(false);
        hud.settlement = settlement;
        hudGo.SetActive(false);

        OperationControl oc = opGo.AddComponent<OperationControl>();
        // Each pedal sets its axis on pointer down and puts it back to 0 on pointer up: Brake
        // passes -1 to BikeAccelBack, Left -1 and Right 1 to BikeSteer.
        Pedal("Gas", opGo.transform, () => oc.BikeAccelForward(1), () => oc.BikeAccelForward(0));
        Pedal("Brake", opGo.transform, () => oc.BikeAccelBack(-1), () => oc.BikeAccelBack(0));
        Pedal("Left", opGo.transform, () => oc.BikeSteer(-1), () => oc.BikeSteer(0));
        Pedal("Right", opGo.transform, () => oc.BikeSteer(1), () => oc.BikeSteer(0));

        UIAdapater adapter = root.AddComponent<UIAdapater>();
        adapter.hud = hud;
        adapter.settlement = settlement;
    }

    /// <summary>
    /// Returning the object lets a call deactivate a graphic and store its GameObject in one
    /// expression.
    /// </summary>
    static GameObject Hidden(Graphic g)
    {
        g.gameObject.SetActive(false);
        return g.gameObject;
    }

    /// <summary>
    /// A button with a Label text, so `screen` shows the path to tap.
    /// </summary>
    static Button Labeled(string name, Transform parent, UnityAction onClick)
    {
        Button b = Btn(name, parent, onClick);
        Txt("Label", b.transform, name);
        return b;
    }
}
