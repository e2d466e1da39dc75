/*
 * Keeps the in-game HUD: slot lock state, wave and unit counters, castle bar, win and lose board,
 * mana bar, sound buttons and per-level backgrounds. Awake publishes the static instance, loads
 * the mana level index from PlayerPrefs and lays out the slots. The mana bar links two paths.
 * FillMana raises it and calls CheckMana, which enables or blacks out the slots from totalSlot
 * onward around a 0.3 threshold. Slot lowers it by a cost on each spawn.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public static UIManager instance;

    [Header("Lock and unlock slot system")]
    [Space(10)]
    public Image [] slots;
    public Sprite slotLock;
    public Sprite slotUnlock;
    int totalSlot;

    [Header("Waves status")]
    [Space(10)]
    public Text wave;
    public Text unitInBattle;
    public Text totalUnit;

    [Header("castle health")]
    [Space(10)]
    public Image castleHealthBar;

    [Header("Finish game notice")]
    [Space(10)]
    public Image noticeBoard;
    public Image arrow;
    public Image doiCanh;
    public Image noticeText;
    public Text retryOrNextLevel;
    public Sprite [] winNotice;
    public Sprite [] loseNotice;

    [Header("Mana status")]
    [Space(10)]
    public Image manaStatus;
    [HideInInspector]
    public int fillSpeedIndex;
    public Text countDown;

    [Header("Music and Sound")]
    public Image sound;
    public Image music;

    [Header("Game Background")]
    public Image bgMid;
    public Sprite [] bgMidSpr;
    public Image bgBehind;
    public Sprite [] bgBehindSpr;
    public Image bgInfont;
    public Sprite [] bgInfrontSpr;
    void Awake()
    {
        instance = this;

        fillSpeedIndex = PlayerPrefs.GetInt("manalevel");
        
        SlotSystem();
    }
    public void SlotSystem() // chuc nang he thong khoai unit
    {
        // Three slots are open by default; a saved "totalslot" of 2 gives 5, so indices 0 to 4 get
        // the unlock sprite.
        totalSlot = 3 + PlayerPrefs.GetInt ("totalslot");
        for (int i = 0; i < slots.Length; i++)
        {
            if(i < totalSlot)
            {
                slots[i].sprite = slotUnlock;
                // Slots below totalSlot stop catching clicks; CheckMana only changes slots from
                // totalSlot onward.
                slots[i].raycastTarget = false;
            }
            else 
            {
                slots[i].sprite = slotLock;
                slots[i].gameObject.GetComponent<UnitManager>().ChangeUnitType();
            }
        }
    }
    // wave status
    public void SetWaveText (int currentWave)
    {   
        // currentWave is zero-based, so 0 in a five-wave level shows "Wave: 1/5".
        wave.text = "Wave: " + (currentWave + 1).ToString() + "/" + GameManager.instance.levels[Menu.level].wave.Length.ToString();
    }

    // unit in battle status
    public void SetUnitInBattle (int value)
    {
        unitInBattle.text = "Unit: " + value.ToString() + "/" + GameManager.instance.levels[Menu.level].unitPerLevel.ToString();
    }

    // so unit trong bo nho
    public void SetTotalUnit (int value)
    {
        totalUnit.text = value.ToString();
    }

    // count down 
    public void CoutDown (int value)
    {
        countDown.text = value.ToString();
    }

    // thong bao xem win hay la lose
    public void SetWinNotice()
    {
        // Each notice array is read as board, arrow, doiCanh, text, so it needs at least four
        // sprites.
        noticeBoard.sprite = winNotice[0];
        arrow.sprite = winNotice[1];
        doiCanh.sprite = winNotice[2];
        noticeText.sprite = winNotice[3];
        retryOrNextLevel.text = "Next Level";
        AdsControl.Instance.showAds();
    }

    public void SetLoseNotice()
    {
        noticeBoard.sprite = loseNotice[0];
        arrow.sprite = loseNotice[1];
        doiCanh.sprite= loseNotice[2];
        noticeText.sprite = loseNotice[3];
        retryOrNextLevel.text = "Retry";
        AdsControl.Instance.showAds();
    }
    public void FillMana()
    {
        // Mana only grows while below 1, by the per-tick amount for the saved mana level.
        if(manaStatus.fillAmount < 1)
        {
            manaStatus.fillAmount += GameManager.instance.manaFillSpeed[fillSpeedIndex];
            CheckMana();
        }
    }
    public void CheckMana () //  neu mana ko du thi se ko the bam vao slot
    {
        // Below 0.3 mana, the slots from totalSlot on are blacked out and ignore clicks; at 0.3 or
        // above they turn white and clickable again, so 0.25 disables them.
        if(manaStatus.fillAmount < 0.3f)
        {
            for (int i = 0; i < slots.Length; i++)
            {
                if(i >= totalSlot)
                {
                    slots[i].raycastTarget = false;
                    slots[i].color = new Color32(0,0,0,255);  
                }
            }
        }
        else
        {
            for (int i = 0; i < slots.Length; i++)
            {
                if(i >= totalSlot)
                {
                    slots[i].raycastTarget = true;
                    slots[i].color = new Color32(255,255,255,255); 
                }
            }
        }
    }
    public void SetSoundSpr(Sprite spr)
    {
        sound.sprite = spr;
    }
    public void SetMusicSpr(Sprite spr)
    {
        music.sprite = spr;
    }
    public void SetBackGround() // dat background di chuyen vo tung level
    {
        // Levels map to themes in blocks of five: 0-4 use index 0, 7 uses 1, 10-14 use 2 and 15-19
        // use 3; a level above 19 leaves the current sprites in place.
        if(Menu.level <= 4)
        {
            bgMid.sprite = bgMidSpr[0];
            bgBehind.sprite = bgBehindSpr[0];
            bgInfont.sprite = bgInfrontSpr[0];
        }
        else if(Menu.level > 4 && Menu.level <= 9)
        {
            bgMid.sprite = bgMidSpr[1];
            bgBehind.sprite = bgBehindSpr[1];
            bgInfont.sprite = bgInfrontSpr[1];
        }
        else if(Menu.level > 9 && Menu.level <= 14)
        {
            bgMid.sprite = bgMidSpr[2];
            bgBehind.sprite = bgBehindSpr[2];
            bgInfont.sprite = bgInfrontSpr[2];
        }
        else if(Menu.level > 14 && Menu.level <= 19)
        {
            bgMid.sprite = bgMidSpr[3];
            bgBehind.sprite = bgBehindSpr[3];
            bgInfont.sprite = bgInfrontSpr[3];
        }
    }
}
