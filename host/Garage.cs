/*
 * Registers the Garage scene. Its builder creates a camera and a canvas carrying UIGarage, then
 * gives UIGarage its slider, vehicle image, three attribute rows and purchase buttons, with each
 * button bound to a UIGarage method.
 */
using UnityEngine;
using UnityEngine.UI;

static partial class Scenes
{
    /// <summary>
    /// The garage screen: Canvas with UIGarage, its slider dots, the vehicle picture, gold, one row
    /// per attribute (Canvas/Attr0..2: energy bar, LevelUp button with its Cost, MAX), Buy (Price),
    /// Use, InUse, Back; and Dev with TestAddMoney (A +1000 gold, D clears prefs).
    /// </summary>
    static void Garage()
    {
        Engine.Scene("Garage", () =>
        {
            // The MainCamera tag is what lets Camera.main find this camera.
            GameObject cam = Go("Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();

            Transform canvas = Go("Canvas").transform;
            UIGarage garage = canvas.gameObject.AddComponent<UIGarage>();
            UISlider slider = Go("Slider", canvas).AddComponent<UISlider>();
            // pointSprites holds two sprites while imgPoints has three images, one for each of the
            // three vehicle sprites below.
            slider.pointSprites = Blanks("Point", 2);
            slider.imgPoints = new Image[3];
            for (int i = 0; i < slider.imgPoints.Length; i++)
            {
                slider.imgPoints[i] = Img("Point" + i, slider.transform);
            }
            garage.slider = slider;
            Btn("Prev", canvas, garage.OnPrev);
            Btn("Next", canvas, garage.OnNext);
            garage.imgVehicle = Img("Vehicle", canvas);
            garage.vehicleSprites = Blanks("motor", 3);
            garage.txtGold = Txt("Gold", canvas);

            string[] names = { "Speed", "Acceleration", "Handling" };
            garage.energyBars = new UIEnergyBar[names.Length];
            garage.upgradeItems = new VehicleUpgradeItem[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                // Copies the loop index so each LevelUp lambda captures its own attribute number;
                // a for loop's i is one shared variable, so closures over it would all see 3 once
                // the loop ends.
                int attr = i;
                Transform row = Go("Attr" + i, canvas).transform;
                Txt("Name", row, names[i]);
                UIEnergyBar bar = row.gameObject.AddComponent<UIEnergyBar>();
                bar.barTrans = Go("Bar", row).transform;
                // Ten cells per bar, Images named Cell0 to Cell9 under Bar.
                for (int j = 0; j < 10; j++)
                {
                    Img("Cell" + j, bar.barTrans);
                }
                bar.emptySprite = Blank("BarEmpty");
                bar.fullSprite = Blank("BarFull");
                bar.txtDesc = Txt("Value", row);
                garage.energyBars[i] = bar;

                VehicleUpgradeItem item = row.gameObject.AddComponent<VehicleUpgradeItem>();
                Button levelUp = Btn("LevelUp", row, () => garage.OnLevelUp(attr));
                item.btnLevelUp = levelUp.gameObject;
                // Cost is a child of the LevelUp button, so it shows and hides with the button.
                item.txtConsume = Txt("Cost", levelUp.transform);
                item.upArrow = Img("Arrow", row).gameObject;
                item.textMax = Txt("Max", row, "MAX").gameObject;
                item.levelUpTip = Img("Tip", row).gameObject;
                garage.upgradeItems[i] = item;
            }

            garage.btnBuy = Btn("Buy", canvas, garage.OnBuy).gameObject;
            // Price sits under Buy in the same way, hiding when btnBuy is deactivated.
            garage.txtPrice = Txt("Price", garage.btnBuy.transform);
            garage.btnUse = Btn("Use", canvas, garage.OnUse).gameObject;
            Txt("Label", garage.btnUse.transform, "Use");
            garage.inUseFlag = Txt("InUse", canvas, "In use").gameObject;
            Btn("Back", canvas, garage.OnBack);

            // Dev is a root object outside the canvas, so hiding the canvas does not disable
            // TestAddMoney.
            Go("Dev").AddComponent<TestAddMoney>();
        });
    }
}
