/*
 * Drives a bag-customisation screen: it pages each part list (background, base, cover, handle,
 * belt, accessory, strap, pocket) into a panel of at most six option buttons and sends the
 * player's choices to DataManager. Start must run first, since it sets every page range, caches
 * the fader and fly-in components and builds the cover-by-handle compatibility table that greys
 * out clashing covers, handles and belts. Clicks go from a button through ChangePart or
 * ChangeBackground, which check the lock limits and then close the panel. Items at or past a
 * part's lock limit stay locked until the static DonotDestroy._isAddShown flag is set by
 * SuccessfullyAddShown, which also redraws the open panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GamePlayUI : MonoBehaviour {

	public enum CoverTypes
	{
		Full,
		Flap,
		Strap,
	}

	public enum HandleTypes
	{
		Front,
		Top,
		Side,
		None,
	}

	public enum BeltTypes
	{
		Full,
		None,
	}
		
	/// <summary>
	/// Kept as a float so that Count / maxOptionsPerPage in CreatePages divides in floating point
	/// and CeilToInt can round a partial page up.
	/// </summary>
	private const float maxOptionsPerPage = 6f;
	public ArrayLayout compMatrix;

	/// <summary>
	/// Rows are indexed by the int value of a CoverTypes and columns by a HandleTypes, as
	/// CheckCompatibility reads it, so the matrix needs at least 3 rows and 4 columns to cover
	/// every enum value.
	/// </summary>
	private bool[,] compArray;
	private bool[,] beltCompArray;

	public Sprite[] loadingSprites;

	public GameObject faderObj;
	private Fader fader;

	[Header("Panels")]
	public GameObject optionsHolder;
	public GameObject optionButtonsPanel;
	private RectTransformFlyIn optionsRectTransformFlyIn;

	//Background

	[Header ("Background")]
	public Image backgroundImage;
	public List<Sprite> backgroundSprites;
	public List<Sprite> backgroundThumbnails;
	private int backgroundPages = 1;
	private int currentBackgroundPage = 1;
	/// <summary>
	/// Each part has the same paging state: indexMin is the first list index shown (inclusive) and
	/// indexMax is one past the last (exclusive), so a page shows the items indexMin to indexMax -
	/// 1.
	/// </summary>
	private int backgroundElementIndexMin;
	private int backgroundElementIndexMax;

	//Base

	[Header ("Bag Base")]
	public Image baseImage;
	public List<string> baseNames;
	private int basePages = 1;
	private int currentBasePage = 1;
	private int baseElementIndexMin;
	private int baseElementIndexMax;

	//Cover

	[Header ("Bag Cover")]
	public Image coverImage;
	public List<string> coverNames;
	/// <summary>
	/// Read with the same index as coverNames, so both lists must hold the same number of entries
	/// in the same order.
	/// </summary>
	public List<CoverTypes> coverTypes;
	private int coverPages = 1;
	private int currentCoverPage = 1;
	private int coverElementIndexMin;
	private int coverElementIndexMax;
	/// <summary>
	/// The int value of the cover type last chosen; the handle panel tests each handle against it.
	/// </summary>
	private int currentCoverType;

	//Handle

	[Header ("Bag Handle")]
	public Image handleImage;
	public List<string> handleNames;
	/// <summary>
	/// Read with the same index as handleNames, so both lists must line up entry for entry.
	/// </summary>
	public List<HandleTypes> handleTypes;
	private int handlePages = 1;
	private int currentHandlePage=1;
	private int handleElementIndexMin;
	private int handleElementIndexMax;
	/// <summary>
	/// The int value of the handle type last chosen; the cover and belt panels test against it.
	/// </summary>
	private int currentHandleType;

	//Belt

	[Header ("Bag Belt")]
	public Image beltImage;
	public List<string> beltNames;
	private int beltPages = 1;
	private int currentBeltPage = 1;
	private int beltElementIndexMin;
	private int beltElementIndexMax;

	//Acc

	[Header ("Bag Acc")]
	public Image accImage;
	/// <summary>
	/// accSprites, accNames and accThumbnails are all read with one index, so they must line up;
	/// paging counts accNames.
	/// </summary>
	public List<Sprite> accSprites;
	public List<string> accNames;
	public List<Sprite> accThumbnails;
	private int accPages = 1;
	private int currentAccPage = 1;
	private int accElementIndexMin;
	private int accElementIndexMax;

	//Strap

	[Header ("Bag Strap")]
	public Image strapImage;
	public List<string> strapNames;
	private int strapPages = 1;
	private int currentStrapPage = 1;
	private int strapElementIndexMin;
	private int strapElementIndexMax;

	//Pocket

	[Header ("Bag Pocket")]
	public Image pocketImage;
	public List<string> pocketNames;
	private int pocketPages = 1;
	private int currentPocketPage = 1;
	private int pocketElementIndexMin;
	private int pocketElementIndexMax;

	//Generic

	[Header ("Generic")]

	public GameObject optionsButtonPrefab;
	public Button previousPageButton;
	public Button nextPageButton;
	public UnityAdsExample unityAds;

	public GameObject storeOptionPanel;
	public GameObject unlockAllItemsButton;
	public GameObject popUpPanel;
	public GameObject popUpPanelFailed;
	public GameObject mainMenuHolder;

	/// <summary>
	/// Each limit is the number of free items at the front of its list: an index at or past the
	/// limit is locked until the ad flag is set, so a limit of 3 leaves indices 0 to 2 open and 0
	/// locks the whole list.
	/// </summary>
	public int _baselockItemLimit;
	public int _coverlockItemLimit;
	public int _beltockItemLimit;
	public int _pocketlockItemLimit;
	public int _handlelockItemLimit;
	public int _acclockItemLimit;
	public int _backgroundItemLimit;

	/// <summary>
	/// The part ID from the last ChangePart call; SuccessfullyAddShown redraws this panel.
	/// ChangeBackground does not set it.
	/// </summary>
	private string currentId;
	
	/// <summary>
	/// Each time the screen is enabled the bag is reset to the first entry of each part list and
	/// the first background, so every list must hold at least one item or the indexing throws.
	/// </summary>
	private void OnEnable()
	{
		DataManager.reference.FeedData (baseNames [0], "base");
		DataManager.reference.FeedData (coverNames [0], "cover");
		DataManager.reference.FeedData (pocketNames [0], "pocket");
		DataManager.reference.FeedData (handleNames [0], "handle");
		DataManager.reference.FeedData (beltNames [0], "belt");
		DataManager.reference.FeedData (accNames [0], "acc");

		// Turns four part layers off; the belt, accessory and pocket layers come back on only when
		// ChangePart picks a non-zero index, and the handle layer when a handle other than None is
		// picked.
		DataManager.reference.FeedState(false, false, false, false);

		DataManager.reference.SetBackground (backgroundSprites [0]);
		// The unlock-all button is shown only while the ad reward has not been earned.
		if (DonotDestroy._isAddShown == false) 
		{
			unlockAllItemsButton.SetActive(true);
		}
		else
		{
			unlockAllItemsButton.SetActive(false);
		}

		if (Admob.Instance != null) 
		{
			Admob.Instance.HideBannerAd ();
		
		}

		popUpPanel.SetActive (false);
	}
	/// <summary>
	/// Unity calls this once, after OnEnable on the first activation, so OnEnable must not rely on
	/// anything set here.
	/// </summary>
	void Start () 
	{
		if (backgroundSprites.Count > 0) 
		{
			backgroundImage.sprite = backgroundSprites [0];
		}

		// Every part starts on page 1 with the range 0 to min(Count, 6).
		CreatePages (backgroundSprites, out backgroundPages, out currentBackgroundPage, out backgroundElementIndexMin,out backgroundElementIndexMax, "background");
		CreatePages (baseNames, out basePages, out currentBasePage, out baseElementIndexMin, out baseElementIndexMax, "base");
		CreatePages (coverNames, out coverPages, out currentCoverPage, out coverElementIndexMin, out coverElementIndexMax, "cover");
		CreatePages (handleNames, out handlePages, out currentHandlePage, out handleElementIndexMin, out handleElementIndexMax, "handle");
		CreatePages (beltNames, out beltPages, out currentBeltPage, out beltElementIndexMin, out beltElementIndexMax, "belt");
		CreatePages (accNames, out accPages, out currentAccPage, out accElementIndexMin, out accElementIndexMax, "acc");
		CreatePages (strapNames, out strapPages, out currentStrapPage, out strapElementIndexMin, out strapElementIndexMax, "strap");
		CreatePages (pocketNames, out pocketPages, out currentPocketPage, out pocketElementIndexMin, out pocketElementIndexMax, "pocket");

		optionsRectTransformFlyIn = optionsHolder.GetComponent <RectTransformFlyIn>();

		fader = faderObj.GetComponent<Fader>();
		faderObj.SetActive(false);

		// Must run before any cover, handle or belt panel is drawn, since those read compArray.
		CompMatrixToArray ();

		// Taken from the first entries, matching the parts OnEnable feeds to DataManager.
		currentCoverType = (int)coverTypes [0];
		currentHandleType = (int) handleTypes [0];
	}

	/// <summary>
	/// Copies the Inspector's row and column layout into a 2D array. The column count comes from
	/// row 0 only, so every row needs at least that many entries, and an empty rows array throws.
	/// </summary>
	private void CompMatrixToArray()
	{
		int rowIndex = compMatrix.rows.Length;
		int colIndex = compMatrix.rows [0].column.Length;

		compArray = new bool[rowIndex, colIndex];

		Debug.Log ("Row Length : " + rowIndex + ", Column Length : " + colIndex + "\n\n\n\n");
		for (int i = 0; i < rowIndex; i++) 
		{
			for (int j = 0; j < colIndex; j++) 
			{
				compArray [i, j] = compMatrix.rows[i].column [j];
			}
		}
	}

	/// <summary>
	/// Gives a list's page count and first-page range. With 14 items: pages = ceil(14 / 6) = 3 and
	/// the range is 0 to 6. With 4 items: one page, range 0 to 4. With no items: zero pages and
	/// range 0 to 0.
	/// </summary>
	private void CreatePages(List<Sprite>listToCheck, out int pages, out int currentPage, out int indexMin, out int indexMax, string ID)
	{
		pages = Mathf.CeilToInt (listToCheck.Count / maxOptionsPerPage);
		currentPage = 1;
		indexMin = 0;
		indexMax = (listToCheck.Count > maxOptionsPerPage) ? (int)maxOptionsPerPage : listToCheck.Count;
	}

	/// <summary>
	/// The same calculation as the Sprite overload, for lists of names.
	/// </summary>
	private void CreatePages(List<string>listToCheck, out int pages, out int currentPage, out int indexMin, out int indexMax, string ID)
	{
		pages = Mathf.CeilToInt (listToCheck.Count / maxOptionsPerPage);
		currentPage = 1;
		indexMin = 0;
		indexMax = (listToCheck.Count > maxOptionsPerPage) ? (int)maxOptionsPerPage : listToCheck.Count;
	}

	/// <summary>
	/// Rebuilds the option buttons for list indices indexMin to indexMax - 1 of the panel named by
	/// ID, then decides whether the previous and next buttons work. Each button gets a lock
	/// overlay, a look and a click listener that fits its part.
	/// </summary>
	private void PopulateOptionsPanel(int indexMin, int indexMax, string ID)
	{
		int selectedOptions = 0;

		// Both page buttons are reset first so that listeners from the panel drawn before cannot
		// fire for this one.
		nextPageButton.interactable = false;
		previousPageButton.interactable = false;

		nextPageButton.onClick.RemoveAllListeners ();
		previousPageButton.onClick.RemoveAllListeners ();

		// Clears the buttons of the page drawn before; Unity's Destroy takes effect at the end of
		// the frame.
		foreach (Transform tr in optionButtonsPanel.transform) 
		{
			Destroy (tr.gameObject);
		}

		for (int i = indexMin; i < indexMax; i++) 
		{
			// A per-iteration copy, so that each button's listener captures its own index instead of
			// the shared loop variable.
			int index = i;
			GameObject bg = Instantiate (optionsButtonPrefab,Vector3.zero,Quaternion.identity) as GameObject;
			// ShowItemLock works on storeOptionPanel, so it must point at the new button before
			// ShowItemLock is called; child 1 of the prefab is the lock overlay, hidden until
			// ShowItemLock decides.
			storeOptionPanel = bg;
			storeOptionPanel.transform.GetChild (1).transform.gameObject.SetActive (false);

			bg.transform.SetParent (optionButtonsPanel.transform);
			bg.transform.localScale = Vector3.one;
			// Makes sure every button has an ImageLoader, which the name-based parts fill through
			// imageName.
			if (bg.GetComponent<ImageLoader> () == null) 
			{
				bg.AddComponent<ImageLoader> ();
			}
			bg.GetComponent<ImageLoader> ().loadingImages = loadingSprites;

			switch (ID) 
			{
			case "background":
				// Backgrounds use a ready thumbnail, so the loader is switched off and
				// backgroundThumbnails must line up with backgroundSprites.
				if (bg.GetComponent<ImageLoader> () != null) 
				{ 
					bg.GetComponent<ImageLoader> ().enabled = false;
				}
				ShowItemLock (index, _backgroundItemLimit);
				bg.transform.FindChild ("Icon").GetComponent<Image> ().sprite = backgroundThumbnails [i];

				bg.GetComponent <Button>().onClick.AddListener (() => ChangeBackground(index));

				// selectedOptions ends up as the full length of the list being paged; it stays 0
				// if the range is empty or the ID matches no case.
				selectedOptions = backgroundSprites.Count;

				break;
			case "base":
				bg.SetActive (true);
				bg.GetComponent <ImageLoader>().imageName = baseNames [i];
				ShowItemLock (index, _baselockItemLimit);

				bg.GetComponent <Button>().onClick.AddListener (() => ChangePart(ID, index));
				selectedOptions = baseNames.Count;

				break;
			case "cover":
				bg.SetActive (true);
				bg.GetComponent <ImageLoader>().imageName = coverNames [i];
				ShowItemLock (index, _coverlockItemLimit);

				// A cover is usable only if the compatibility table allows it with the current
				// handle; otherwise its icon and frame are dimmed and the button is switched off.
				bg.transform.FindChild ("Icon").GetComponent<Image> ().color = (CheckCompatibility ((int)coverTypes [i], currentHandleType))? Color.white: new Color(0, 0, 0, 0.25f);
				bg.GetComponent<Image>().color = (CheckCompatibility ((int)coverTypes [i], currentHandleType))? Color.white: new Color(0, 0, 0, 0.5f);
				bg.GetComponent<Button>().interactable = CheckCompatibility ((int)coverTypes [i], currentHandleType);

				bg.GetComponent <Button>().onClick.AddListener (() => ChangePart(ID, index));
				selectedOptions = coverNames.Count;

				break;
			case "handle":
				bg.SetActive (true);
				bg.GetComponent <ImageLoader>().imageName = handleNames [i];
				ShowItemLock (index, _handlelockItemLimit);

				// The reverse test of the cover case: each handle is checked against the current
				// cover.
				bool checkCompatibility = CheckCompatibility (currentCoverType, (int)handleTypes [i]);
				bg.GetComponent<Button>().interactable = checkCompatibility;

				bg.GetComponent <Button>().onClick.AddListener (() => ChangePart(ID, index));

				bg.transform.FindChild ("Icon").GetComponent<Image> ().color = checkCompatibility? Color.white: new Color(0, 0, 0, 0.25f);
				bg.GetComponent<Image>().color = checkCompatibility? Color.white: new Color(0, 0, 0, 0.5f);

				selectedOptions = handleNames.Count;
				break;
			case "belt":
				bg.SetActive (true);
				bg.GetComponent <ImageLoader>().imageName = beltNames [i];
				ShowItemLock (index, _beltockItemLimit);

				// While a side handle is chosen, every belt is disabled, which mirrors CheckBeltComp.
				bg.transform.FindChild ("Icon").GetComponent<Image> ().color = (currentHandleType != (int)HandleTypes.Side)? Color.white: new Color(0, 0, 0, 0.25f);
				bg.GetComponent<Image>().color = (currentHandleType != (int)HandleTypes.Side)? Color.white: new Color(0, 0, 0, 0.5f);
				bg.GetComponent<Button>().interactable = (currentHandleType != (int)HandleTypes.Side)? true: false;

				bg.GetComponent <Button>().onClick.AddListener (() => ChangePart(ID, index));
				selectedOptions = beltNames.Count;
				break;
			// Accessories, like backgrounds, show a ready thumbnail in place of the loader.
			case "acc":
				if (bg.GetComponent<ImageLoader> () != null) 
				{
					bg.GetComponent<ImageLoader> ().enabled = false;
				}
				ShowItemLock (index, _acclockItemLimit);
				bg.transform.FindChild ("Icon").GetComponent<Image> ().sprite = accThumbnails [i];

				bg.GetComponent <Button>().onClick.AddListener (() => ChangePart(ID, index));
				selectedOptions = accNames.Count;
				break;

			// Straps have no lock limit, so no lock overlay is set for them.
			case "strap":
				bg.SetActive (true);
				bg.GetComponent <ImageLoader>().imageName = strapNames [i];

				bg.GetComponent <Button>().onClick.AddListener (() => ChangePart(ID, index));
				selectedOptions = strapNames.Count;

				break;
			case "pocket":
				bg.SetActive (true);
				bg.GetComponent <ImageLoader>().imageName = pocketNames [i];
				ShowItemLock (index, _pocketlockItemLimit);

				bg.GetComponent <Button>().onClick.AddListener (() => ChangePart(ID, index));
				selectedOptions = pocketNames.Count;

				break;
			default:
				break;
			}
		}
		// A previous page exists only when the range does not start at 0.
		previousPageButton.interactable = (indexMin > 0)? true: false;

		if (previousPageButton.interactable) 
		{
			previousPageButton.onClick.RemoveAllListeners ();
			previousPageButton.onClick.AddListener (() => ChangePage(-1, ID));
		}

		// Next stays on only for a full page that does not reach the end of the list. With 14
		// items, range 0 to 6 gives true and 6 ≠ 14, so next works; range 12 to 14 fails the first
		// test. With 12 items, range 6 to 12 passes the first test but 12 equals the count, so
		// next is switched off.
		nextPageButton.interactable = (indexMax >= (indexMin + maxOptionsPerPage))? true: false;
		Debug.Log (nextPageButton.interactable);
		if (indexMax == selectedOptions) 
		{
			nextPageButton.interactable = false;
		}

		if (nextPageButton.interactable) 
		{
			nextPageButton.onClick.RemoveAllListeners ();
			nextPageButton.onClick.AddListener (() => ChangePage(1, ID));
		}
	}

	/// <summary>
	/// Moves one panel a page forward (dir = 1) or back (dir = -1), redraws it through
	/// DisplayOptions and then sets the page buttons again, overriding the values
	/// PopulateOptionsPanel gave them.
	/// </summary>
	private void ChangePage(int dir, string panelID)
	{
		AudioManager.reference.PlaySFX ();
		
		if (dir == 1) 
		{
			switch (panelID) {
			case "background":
				currentBackgroundPage++;
				// A forward step starts at the old end and adds six, cut to the list length. With
				// 14 items: 0 to 6, then 6 to 12, then 12 to 14, where next is switched off
				// because the end equals the count.
				backgroundElementIndexMin = backgroundElementIndexMax;
				backgroundElementIndexMax = backgroundElementIndexMax + (int)maxOptionsPerPage;
				backgroundElementIndexMax = (backgroundElementIndexMax > backgroundSprites.Count)? backgroundSprites.Count: backgroundElementIndexMax;
				DisplayOptions (panelID);
				nextPageButton.interactable = (backgroundElementIndexMax == backgroundSprites.Count)? false: true;
				break;
			case "base":
				currentBasePage++;
				baseElementIndexMin = baseElementIndexMax;
				baseElementIndexMax = baseElementIndexMax + (int)maxOptionsPerPage;
				baseElementIndexMax = (baseElementIndexMax > baseNames.Count)? baseNames.Count: baseElementIndexMax;
				DisplayOptions (panelID);
				nextPageButton.interactable = (baseElementIndexMax == baseNames.Count)? false: true;
				break;
			case "cover":
				currentCoverPage++;
				coverElementIndexMin = coverElementIndexMax;
				coverElementIndexMax = coverElementIndexMax + (int)maxOptionsPerPage;
				coverElementIndexMax = (coverElementIndexMax > coverNames.Count)? coverNames.Count: coverElementIndexMax;
				DisplayOptions (panelID);
				nextPageButton.interactable = (coverElementIndexMax == coverNames.Count)? false: true;
				break;
			case "handle":
				currentHandlePage++;
				handleElementIndexMin = handleElementIndexMax;
				handleElementIndexMax = handleElementIndexMax + (int)maxOptionsPerPage;
				handleElementIndexMax = (handleElementIndexMax > handleNames.Count)? handleNames.Count: handleElementIndexMax;
				DisplayOptions (panelID);
				nextPageButton.interactable = (handleElementIndexMax == handleNames.Count)? false: true;
				break;
			case "belt":
				currentBeltPage++;
				beltElementIndexMin = beltElementIndexMax;
				beltElementIndexMax = beltElementIndexMax + (int)maxOptionsPerPage;
				beltElementIndexMax = (beltElementIndexMax > beltNames.Count)? beltNames.Count: beltElementIndexMax;
				DisplayOptions (panelID);
				nextPageButton.interactable = (beltElementIndexMax == beltNames.Count)? false: true;
				break;
			case "acc":
				currentAccPage++;
				accElementIndexMin = accElementIndexMax;
				accElementIndexMax = accElementIndexMax + (int)maxOptionsPerPage;
				accElementIndexMax = (accElementIndexMax > accNames.Count)? accNames.Count: accElementIndexMax;
				DisplayOptions (panelID);
				nextPageButton.interactable = (accElementIndexMax == accNames.Count)? false: true;
				break;
			case "strap":
				currentStrapPage++;
				strapElementIndexMin = strapElementIndexMax;
				strapElementIndexMax = strapElementIndexMax + (int)maxOptionsPerPage;
				strapElementIndexMax = (strapElementIndexMax > strapNames.Count)? strapNames.Count: strapElementIndexMax;
				DisplayOptions (panelID);
				nextPageButton.interactable = (strapElementIndexMax == strapNames.Count)? false: true;
				break;
			case "pocket":
				currentPocketPage++;
				pocketElementIndexMin = pocketElementIndexMax;
				pocketElementIndexMax = pocketElementIndexMax + (int)maxOptionsPerPage;
				pocketElementIndexMax = (pocketElementIndexMax > pocketNames.Count)? pocketNames.Count: pocketElementIndexMax;
				DisplayOptions (panelID);
				nextPageButton.interactable = (pocketElementIndexMax == pocketNames.Count)? false: true;
				break;
			default:
				break;
			}
			// After a forward step there is always a page behind.
			previousPageButton.interactable = true;

			if (previousPageButton.interactable) 
			{
				// Listeners are removed before one is added so that a single click runs ChangePage
				// only once.
				previousPageButton.onClick.RemoveAllListeners ();
				previousPageButton.onClick.AddListener (() => ChangePage(-1, panelID));
			}

			if (nextPageButton.interactable) 
			{
				nextPageButton.onClick.RemoveAllListeners ();
				nextPageButton.onClick.AddListener (() => ChangePage(1, panelID));
			}


		} 
		else if (dir == -1)
		{
			switch (panelID) {
			case "background":
				currentBackgroundPage--;
				// A backward step ends at the old start and goes six back. From 12 to 14 this
				// gives 6 to 12, and then 0 to 6, where previous is switched off. Because a page
				// starts at a multiple of six, the start cannot go below 0.
				backgroundElementIndexMax = backgroundElementIndexMin;
				backgroundElementIndexMin = backgroundElementIndexMin - (int)maxOptionsPerPage;
				DisplayOptions (panelID);
				previousPageButton.interactable = (backgroundElementIndexMin == 0)? false: true;
				break;
			case "base":
				currentBasePage--;
				baseElementIndexMax = baseElementIndexMin;
				baseElementIndexMin = baseElementIndexMin - (int)maxOptionsPerPage;
				DisplayOptions (panelID);
				previousPageButton.interactable = (baseElementIndexMin == 0)? false: true;
				break;
			case "cover":
				currentCoverPage--;
				coverElementIndexMax = coverElementIndexMin;
				coverElementIndexMin = coverElementIndexMin - (int)maxOptionsPerPage;
				DisplayOptions (panelID);
				previousPageButton.interactable = (coverElementIndexMin == 0)? false: true;
				break;
			case "handle":
				currentHandlePage--;
				handleElementIndexMax = handleElementIndexMin;
				handleElementIndexMin = handleElementIndexMin - (int)maxOptionsPerPage;
				DisplayOptions (panelID);
				previousPageButton.interactable = (handleElementIndexMin == 0)? false: true;
				break;
			case "belt":
				currentBeltPage--;
				beltElementIndexMax = beltElementIndexMin;
				beltElementIndexMin = beltElementIndexMin - (int)maxOptionsPerPage;
				DisplayOptions (panelID);
				previousPageButton.interactable = (beltElementIndexMin == 0)? false: true;
				break;
			case "acc":
				currentAccPage--;
				accElementIndexMax = accElementIndexMin;
				accElementIndexMin = accElementIndexMin - (int)maxOptionsPerPage;
				DisplayOptions (panelID);
				previousPageButton.interactable = (accElementIndexMin == 0)? false: true;
				break;
			case "strap":
				currentStrapPage--;
				strapElementIndexMax = strapElementIndexMin;
				strapElementIndexMin = strapElementIndexMin - (int)maxOptionsPerPage;
				DisplayOptions (panelID);
				previousPageButton.interactable = (strapElementIndexMin == 0)? false: true;
				break;	
			case "pocket":
				currentPocketPage--;
				pocketElementIndexMax = pocketElementIndexMin;
				pocketElementIndexMin = pocketElementIndexMin - (int)maxOptionsPerPage;
				DisplayOptions (panelID);
				previousPageButton.interactable = (pocketElementIndexMin == 0)? false: true;
				break;
			default:
				break;
			}

			// After a backward step there is always a page ahead.
			nextPageButton.interactable = true;
			if (nextPageButton.interactable) 
			{
				nextPageButton.onClick.RemoveAllListeners ();
				nextPageButton.onClick.AddListener (() => ChangePage (1, panelID));
			}

			if (previousPageButton.interactable) 
			{
				previousPageButton.onClick.RemoveAllListeners ();
				previousPageButton.onClick.AddListener (() => ChangePage(-1, panelID));
			}
		}
	}
		
	/// <summary>
	/// Sets the background only when the item is unlocked; LockItemClick also closes the panel in
	/// that case.
	/// </summary>
	private void ChangeBackground (int index)
	{
		if (LockItemClick (index,_backgroundItemLimit)) 
		{
			DataManager.reference.SetBackground (backgroundSprites [index]);
		}
	}

	/// <summary>
	/// Looks up the table built by CompMatrixToArray. With the enum order, a Flap cover (1) and a
	/// Side handle (2) read compArray[1, 2].
	/// </summary>
	bool CheckCompatibility(int coverType, int handleType)
	{
		return compArray [coverType, handleType];
	}

	/// <summary>
	/// Only a side handle rules out belts; the belt case in PopulateOptionsPanel applies the same
	/// rule inline.
	/// </summary>
	bool CheckBeltComp(int handleType)
	{
		if (handleType == (int)HandleTypes.Side) 
		{
			return false;
		} 
		else 
		{
			return true;
		}
	}

	/// <summary>
	/// Applies a clicked option for a part. For every part but strap, nothing changes unless
	/// LockItemClick passes, and LockItemClick closes the panel on success.
	/// </summary>
	private void ChangePart(string partName, int index)
	{
		// Stored before the lock check, so a locked click still marks this panel to be redrawn
		// after an ad.
		currentId = partName;
		switch (partName) 
		{
		case "base":
			if (LockItemClick (index,_baselockItemLimit)) 
			{
				
				DataManager.reference.FeedData (baseNames [index], partName);
			}
			break;
		case "cover":
			Debug.Log ("Cover Close Panel");
			if (LockItemClick (index,_coverlockItemLimit)) 
			{
				DataManager.reference.FeedData (coverNames [index], partName);
				// Updating the cover type changes which handles the handle panel enables the next
				// time it is drawn.
				currentCoverType = (int)coverTypes [index];
			
			}
			break;
		case "handle":
			Debug.Log ("Handle Close Panel");
			if (LockItemClick (index, _handlelockItemLimit)) 
			{
				// Set before the data is fed, and it decides which covers and belts are enabled
				// the next time their panels are drawn.
				currentHandleType = (int)handleTypes [index];
				DataManager.reference.FeedData (handleNames [index], partName);

				// Choosing the None handle switches the handle layer off. Any other type switches
				// the layer on.
				if (currentHandleType == (int)HandleTypes.None) 
				{
					DataManager.reference.FeedState (partName, false);
				}
			else 
				{
					DataManager.reference.FeedState (partName, true);
				}
			}
			break;
		case "belt":
			if (LockItemClick (index, _beltockItemLimit)) 
			{
				DataManager.reference.FeedData (beltNames [index], partName);
				Debug.Log ("Belt Close Panel");
				// The first entry of the belt, accessory and pocket lists switches that layer off,
				// and any other index switches it on.
				if (index == 0) 
				{
					DataManager.reference.FeedState (partName, false);
				} 
				else 
				{
					DataManager.reference.FeedState (partName, true);
				}
			}
			break;
		case "acc":
			if (LockItemClick (index, _acclockItemLimit)) 
			{
				// Accessories are fed as a sprite, not as a name like the other parts.
				DataManager.reference.FeedData (accSprites [index], partName);
				Debug.Log ("Acc Close Panel");
				if (index == 0) 
				{
					DataManager.reference.FeedState (partName, false);
				} else 
				{
					DataManager.reference.FeedState (partName, true);
				}
			}
			break;

		case "strap":
			// Straps skip the lock check and close the panel directly.
			DataManager.reference.FeedData (strapNames [index], partName);
			Debug.Log ("Strap Close Panel");
			ClosePanel (optionButtonsPanel.transform.parent.gameObject);
			break;
		case "pocket":
			if (LockItemClick (index, _pocketlockItemLimit)) 
			{
				DataManager.reference.FeedData (pocketNames [index], partName);
				Debug.Log ("Pocket Close Panel");
				if (index == 0) 
				{
					DataManager.reference.FeedState (partName, false);
				}else 
				{
					DataManager.reference.FeedState (partName, true);
				}
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Redraws the current page range of the named panel; an unknown or null ID matches no case and
	/// draws nothing.
	/// </summary>
	public void DisplayOptions(string ID)
	{
		switch (ID) 
		{
		case "background":
			PopulateOptionsPanel (backgroundElementIndexMin, backgroundElementIndexMax, "background");
			break;
		case "base":
			PopulateOptionsPanel (baseElementIndexMin, baseElementIndexMax, "base");
			break;
		case "cover":
			PopulateOptionsPanel (coverElementIndexMin, coverElementIndexMax, "cover");
			break;
		case "handle":
			PopulateOptionsPanel (handleElementIndexMin, handleElementIndexMax, "handle");
			break;
		case "belt":
			PopulateOptionsPanel (beltElementIndexMin, beltElementIndexMax, "belt");
			break;
		case "acc":
			PopulateOptionsPanel (accElementIndexMin, accElementIndexMax, "acc");
			break;
		case "strap":
			PopulateOptionsPanel (strapElementIndexMin, strapElementIndexMax, "strap");
			break;
		case "pocket":
			PopulateOptionsPanel (pocketElementIndexMin, pocketElementIndexMax, "pocket");
			break;

		default:
			break;
		}
	}
		
	/// <summary>
	/// Fades out and flies out the given panel. The fader is cached in Start, so this needs Start
	/// to have run.
	/// </summary>
	public void ClosePanel(GameObject go)
	{
		if (AudioManager.reference != null) 
		{
			AudioManager.reference.PlaySFX ();
		}

		fader.StartFade (false);
		go.GetComponent<RectTransformFlyIn> ().StartTransition (false, false);
	}

	/// <summary>
	/// Switches on the fader and the given object, but the fly-in always runs on the component
	/// cached from optionsHolder in Start.
	/// </summary>
	public void OpenPanel(GameObject go)
	{
		if (AudioManager.reference != null) 
		{
			AudioManager.reference.PlaySFX ();
		}
			

		faderObj.SetActive (true);
		fader.StartFade (true);
		go.SetActive (true);
		optionsRectTransformFlyIn.StartTransition (true, false);
	}
		
	/// <summary>
	/// Requests an interstitial when the Admob instance exists, then plays the click sound and
	/// hands over to GameManager.
	/// </summary>
	public void EndButton()
	{
		if (Admob.Instance != null) 
		{
			Admob.Instance.ShowInterstitialAd ();

		}

		if (AudioManager.reference != null) 
		{
			AudioManager.reference.PlaySFX ();
		}
		GameManager.reference.EndGame ();
	}

	/// <summary>
	/// Sets the ad flag, which unlocks all items in ShowItemLock and LockItemClick. The inner steps
	/// run only once, guarded by _isUnlockAllItemsClicked: the unlock button is hidden and, when
	/// the main menu is not showing, the last used panel is redrawn so its lock overlays go away.
	/// </summary>
	public void SuccessfullyAddShown()
	{
		DonotDestroy._isAddShown = true;
		if (!DonotDestroy._isUnlockAllItemsClicked) 
		{
			DonotDestroy._isUnlockAllItemsClicked=true;
			unlockAllItemsButton.SetActive (false);
			if (optionButtonsPanel.transform.parent.gameObject != null) 
			{
				if (mainMenuHolder.activeInHierarchy==false) 
				{
					DisplayOptions (currentId);
				}
			}
		}
	}

	/// <summary>
	/// Shows the lock overlay on the newest option button when the index is at or past the limit
	/// and no ad reward has been earned. With a limit of 2, indices 0 and 1 are open and 2 onwards
	/// show the lock.
	/// </summary>
	public void ShowItemLock(int index,int lockLimit)
	{
		Debug.Log ("index:"+index);
		if(index>=lockLimit && DonotDestroy._isAddShown == false)
		{
			storeOptionPanel.transform.GetChild (1).transform.gameObject.SetActive (true);
		}
		else
		{
			Debug.Log ("Item lock Else");
			storeOptionPanel.transform.GetChild (1).transform.gameObject.SetActive (false);
		}

	}

	/// <summary>
	/// Uses the same rule as ShowItemLock. A locked index opens the unlock popup and returns false;
	/// otherwise the options panel is closed and true is returned, so callers apply the choice only
	/// on true.
	/// </summary>
	public bool LockItemClick(int index,int limit)
	{
		
		if (index >= limit && DonotDestroy._isAddShown == false) 
		{
			popUpPanel.gameObject.SetActive (true);
			return false;
		}

		Debug.Log ("Change Part Else");
		ClosePanel (optionButtonsPanel.transform.parent.gameObject);
		return true;
	}

	/// <summary>
	/// Starts the coroutine by name, so the string must match the method name NoAddPopup.
	/// </summary>
	public void AdFailedToShow()
	{
		StartCoroutine ("NoAddPopup");
	}

	/// <summary>
	/// Shows the failure popup for two seconds of scaled game time and then hides it.
	/// </summary>
	IEnumerator NoAddPopup()
	{
		popUpPanelFailed.gameObject.SetActive (true);
		yield return new WaitForSeconds (2f);
		popUpPanelFailed.gameObject.SetActive (false);
	}

	/// <summary>
	/// Opens the same unlock popup a locked item opens, unless the ad reward has already been
	/// earned.
	/// </summary>
	public void UnlockAllItems()
	{
		if (DonotDestroy._isAddShown == false) 
		{
			Debug.Log ("unlockitems");
			popUpPanel.SetActive (true);
		}
	}

	public void PopUpPanelCloseButton()
	{
		popUpPanel.SetActive (false);
	}

	/// <summary>
	/// Hides the popup and asks the ads component to show a rewarded ad.
	/// </summary>
	public void PopUpPanelOkButton()
	{
		popUpPanel.SetActive (false);
		unityAds.ShowRewardedAd ();
	}
}
