/*
 * Selects or previews a skin. Frame objects show whether this button's skin is in use, based on
 * the skin's PlayerPrefs key (owned) and its "On" flag. Pressing an owned skin stores its On flag
 * and applies it through BundleSkins when one exists. Pressing an unowned non-default skin passes
 * its name and price to the shared SkinButtonsController, shows the preview and reveals the buy
 * button. Frames are refreshed after every press.
 */
using UnityEngine;
using Core;

public class ButtonSkin : MonoBehaviour
{
    [SerializeField] SkinButtonsController skinButtonsController;
    [SerializeField] GameObject frame;
    [SerializeField] GameObject[] framesOthers;
    [SerializeField] bool defaultSkin = true;
    [SerializeField] string previewPath = "1/Music/happy3";
    [SerializeField] string skinName = "skin1musicreddress";
    [SerializeField] int price = 100;

    public string SkinName { get { return skinName; } }


    void OnEnable()
    {
        SetRamka();
    }

    public void SetRamka()
    {
        bool skinFound = PlayerPrefs.HasKey(skinName);
        // Enabled means owned with the On flag at 1; an unowned skin is never enabled.
        bool isEnabled = skinFound && PlayerPrefs.GetInt(skinName + "On") == 1; 
        // A default button lights its own frame while the named skin is off; the other buttons'
        // frames always show the opposite state.
        if (defaultSkin)
        {
            frame.SetActive(!isEnabled);
            foreach (var frameOther in framesOthers)
            {
                frameOther.SetActive(isEnabled);
            }
        }
        else 
        {
            frame.SetActive(isEnabled);
            foreach (var frameOther in framesOthers)
            {
                frameOther.SetActive(!isEnabled);
            }
        }
    }

    public void OnPress() 
    { 
        //если скин куплен то он должен применится на игровом объекте по нажатию на кнопку если непреисподнялка иначе показываем его в предпросмотре
        //если скин не куплен то кнопка покупки и в предпросмотр
        if (PlayerPrefs.HasKey(skinName))
        {
            BundleSkins bundleSkins = FindObjectOfType<BundleSkins>();
            if (defaultSkin)
            {
                // The default button switches the named skin's flag off, so SetRamka then lights
                // this button's frame.
                PlayerPrefs.SetInt(skinName + "On", 0);
                if (bundleSkins != null)
                {
                    bundleSkins.SetDefaultSkin(skinName);
                }
            }
            else
            {
                PlayerPrefs.SetInt(skinName + "On", 1);
                if (bundleSkins != null)
                {
                    bundleSkins.ChangeSkin(skinName);
                }
            }
        }
        else if (defaultSkin == false)
        {
            skinButtonsController.SkinName = skinName;
            skinButtonsController.Price = price;
            Room room = FindObjectOfType<Room>();
            room.PreviewSkinName = skinName;
            room.PressShowPreview(previewPath);
            skinButtonsController.ButtonBuySkin.gameObject.SetActive(true);
            skinButtonsController.ButtonBuySkin.Price = price;
        }
        SetRamka();
    }
}
