/*
 * Keeps a toggle button's icon in step with the music or sound-effect setting in GameManagerMy,
 * chosen by type. Start sets the icon from the stored flag, and SwitchAudio flips that flag, swaps
 * the icon and, for music only, tells AudioControllerMy to enable or disable playback.
 */
using UnityEngine;
using UnityEngine.UI;


public class AudioController: MonoBehaviour {

    /// <summary>
    /// Index 0 is the on icon, 1 the off icon.
    /// </summary>
    public Sprite[] audioSprites;
    public int type; // 0 - music   1 - sfx

    private Image myImg;


    private void Awake()
    {
        myImg = GetComponent<Image>();
    }

    private void Start()
    {
        if (type == 0)
        {
            if (GameManagerMy.info.musicOn == true)
            {
                SetImage(true);
            }else
            {
                SetImage(false);
            }

        }
        else if(type == 1)
        {
            if (GameManagerMy.info.sfxOn == true)
            {
                SetImage(true);
            }
            else
            {
                SetImage(false);
            }

        }
    }


    public void SwitchAudio()
    {
        // A type other than 0 or 1 does nothing here or in Start. Sound-effect changes only update
        // the flag and icon; they are not forwarded to AudioControllerMy here.
        if(type == 0 && GameManagerMy.info.musicOn == true)
        {
            GameManagerMy.info.musicOn = false;
            SetImage(false);
            AudioControllerMy.info.EnableMusic(false);
        }else if (type == 0 && GameManagerMy.info.musicOn == false)
        {
            GameManagerMy.info.musicOn = true;
            SetImage(true);
            AudioControllerMy.info.EnableMusic(true);
        }
        else if (type == 1 && GameManagerMy.info.sfxOn == true)
        {
            GameManagerMy.info.sfxOn = false;
            SetImage(false);
        }
        else if (type == 1 && GameManagerMy.info.sfxOn == false)
        {
            GameManagerMy.info.sfxOn = true;
            SetImage(true);
        }
    }


    public void PlaySoundEffect(int num)
    {
        AudioControllerMy.info.PlayEffect(num);
    }

    private void SetImage(bool on)
    {
        if (on)
        {
            myImg.sprite = audioSprites[0];
        }else
        {
            myImg.sprite = audioSprites[1];
        }
    }

}
