/*
 * Runs the candy-land map scene. On start it may show a rate-us popup and plays music and
 * voice-overs. It scrolls the map while the screen is locked, and gives each shop button a click
 * handler. A click locks the screen, plays a bell and the shop's name, and makes the button hop.
 * After 2.4 s it shows the loading object and loads the scene with the button's name. playCount is
 * the counter that CandyRing increments on start.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class Map : MonoBehaviour
{
    public Transform scrollRect;
	public Transform content;
	public Button NextButton;
	public Button HomeButton;
	
	public RawImage CameraPreview;
	public RawImage PhotoPreview;
	
	public RawImage portraitImage;
	public RectTransform[] uiLayer;
	public RectTransform portraitWindow;
	public Button closeBtn;
	public Button turnBtn;
	public Button resetBtn;
	public Button takeBtn;
	public Button okBtn;

	public GameObject itemsParent;

	public loading Loading;

	public GameObject[] chileren;
	private const string key = "photo_info";
	
	/// <summary>
	/// Maps shop button names to their 1-based order. initLock subtracts 1 from this value, and any
	/// child of itemsParent with a name missing here throws KeyNotFoundException.
	/// </summary>
	private Dictionary<string, int> shopSort;
    public Map()
    {
        shopSort = new Dictionary<string, int>();
        shopSort.Add("CandyRing", 1);
        shopSort.Add("GummyCandies", 2);
        shopSort.Add("RockCandy", 3);
        shopSort.Add("ChocolateBar", 4);
        shopSort.Add("Pretzel", 5);
    }

    // Use this for initialization
    void Start ()
	{
         ResManager.Instance.debug = false;
        Debug.Log("UIManager.instance.playCount: " + UIManager.instance.playCount);
        // The popup shows on every third visit (playCount 3, 6, 9 and so on); a count of 0 is
        // excluded.
        if (UIManager.instance.playCount > 0 && UIManager.instance.playCount % 3 == 0)
        {
            BasePopUp.Show<RateUsPopUp>("Prefabs/RateUsPopUp");
        }
        // Coming from Home only resets the flag. Any other previous scene enters the select
        // module, with the second argument true only when ads have not been removed by purchase.
        if (ForChangeScene.preSceneName == "Home")
        {
            ForChangeScene.preSceneName = "OtherScene";
        }
        else
        {
            ModuleManager.Instance.EnterModule("food1.0_select", PluginManager.Instance.IsAdRemovedByIAP == false);
        }

        AudioManager.Instance.StopAll(false);
        AudioManager.Instance.PlayBgMusic(AudioPathManager.Instance.GetBGMusicPath("Pop Folk.mp3", true), true);
        AudioManager.Instance.PlaySoundEffect(
                    AudioPathManager.Instance.GetVoiceOverPath("Welcome to the magic candy land.mp3"), 
                    volume: 1f, delay: 0f
                );
        // Delayed 2.43 s so it follows the welcome line.
        AudioManager.Instance.PlaySoundEffect(
                    AudioPathManager.Instance.GetVoiceOverPath("There are five amazing candy factories.mp3"), 
                    volume: 1f, delay: 2.43f
                );


        // The scroll starts after 0.5 s and runs for 10 s. The screen lock is given the same 10 s
        // but starts immediately.
        float scrollTime = 10f;
        ScheduleManager.Schedule(() => {
            ScrollRectHelper.instance.ScrollToLeft(scrollRect.GetComponent<RectTransform>(),
                                                    content.GetComponent<RectTransform>(), scrollTime);
        }, 0.5f);
        UIManager.instance.LockScreen(scrollTime);


        InvokeRepeating("ShowTree", 0, 1);
		ShowCloud();
		initLock(itemsParent.gameObject, ItemType.eShop);
	}
	/// <summary>
	/// Clears each button's OnClick so no handler still points at this destroyed Map.
	/// </summary>
	void OnDestroy()
	{
		
		
		foreach ( Transform child in itemsParent.transform)
		{
			child.GetComponent<ButtonClickHandle>().OnClick = null;
		}
	}

	private void initLock(GameObject itemParent, ItemType type)
	{
		foreach (Transform child in itemParent.transform)
		{
			GameObject gobj = child.gameObject;

			lockItem(gobj, type, shopSort[gobj.name] - 1);
		}
	}


	
	/// <summary>
	/// Reuses an existing ButtonClickHandle or adds one, then points it at "Canvas/ShopCanvas" and
	/// at OnBtnClick. If that path is not found, GameObject.Find returns null and .transform
	/// throws.
	/// </summary>
	private void lockItem(GameObject go, ItemType type, int idx)
	{
		ButtonClickHandle buttonClickHandle = go.transform.GetComponent<ButtonClickHandle>();
		if (buttonClickHandle == null)
		{
			buttonClickHandle = go.AddComponent<ButtonClickHandle>();
		}
		Transform canvasTransform = GameObject.Find("Canvas/ShopCanvas").transform;
		
		buttonClickHandle.popCanvas = canvasTransform;
		
		buttonClickHandle.OnClick = OnBtnClick;
	}

	void ShowCloud()
	{
	}

	void ShowTree()
	{
	}

	void GoToShop(string shopName)
	{
		Loading.gameObject.SetActive(true);

		Loading.GoToScene(shopName);
	}
	/// <summary>
	/// The button hops twice, 1 unit high, in place over 0.5 s. Loading starts after waitTime
	/// regardless of the hop.
	/// </summary>
	private void BtnAction(GameObject btnObj, string toSceneName, float waitTime)
    {
        btnObj.transform.DOJump(btnObj.transform.position, 1, 2, 0.5f)
            .OnComplete(() =>
            {
            });
        ScheduleManager.Schedule(() => {
            GoToShop(toSceneName);
        }, waitTime);
        
    }
	private void OnBtnClick(GameObject btnObj)
	{
        // The screen is locked here and not unlocked, because a scene change follows.
        UIManager.instance.LockScreen();
		switch (btnObj.name)
		{
			case "CandyRing":
				BtnCandyRingAction(btnObj);
				break;
			case "GummyCandies":
				BtnGummyCandiesAction(btnObj);
				break;
			case "RockCandy":
				BtnRockCandyAction(btnObj);
				break;
			case "ChocolateBar":
				BtnChocolateBarAction(btnObj);
				break;
			case "Pretzel":
				BtnPretzelsAction(btnObj);
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// Each shop action plays the bell and its own voice line, then loads a scene whose name
	/// matches the shopSort key.
	/// </summary>
	public void BtnCandyRingAction(GameObject btnObj)
	{
		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Shop door bell.mp3"));
		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Candy ring.mp3"));
		BtnAction(btnObj, "CandyRing", 2.4f);

	}
	public void BtnGummyCandiesAction(GameObject btnObj)
	{
		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Shop door bell.mp3"));
		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Gummy candy.mp3"));
		BtnAction(btnObj, "GummyCandies", 2.4f);

	}
	public void BtnRockCandyAction(GameObject btnObj)
	{
		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Shop door bell.mp3"));
		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Rock candy.mp3"));
        BtnAction(btnObj, "RockCandy", 2.4f);
	}
	public void BtnChocolateBarAction(GameObject btnObj)
	{
		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Shop door bell.mp3"));
		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Chocolate bar.mp3"));
		BtnAction(btnObj, "ChocolateBar", 2.4f);
	}
	public void BtnPretzelsAction(GameObject btnObj)
	{
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Shop door bell.mp3"));
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Pretzel.mp3"));
        BtnAction(btnObj, "Pretzel", 2.4f);
    }

    /// <summary>
    /// Places this component's rect at x = 800 with the next button's y, activates the button, then
    /// slides the rect to x = -99 in 0.5 s.
    /// </summary>
    private void ShowNextButton()
    {
        Vector2 nextButtonPos = NextButton.GetComponent<RectTransform>().anchoredPosition;

        this.GetComponent<RectTransform>().anchoredPosition = new Vector2(800, nextButtonPos.y);
        NextButton.gameObject.SetActive(true);

        this.GetComponent<RectTransform>().DOAnchorPosX(-99, 0.5f);
    }

	public void OnClickHomeBtn()
	{
        Debug.Log(111);
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Click button.mp3"));
        UIManager.instance.OpenScene("Home");
	}
}
