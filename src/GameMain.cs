/*
 * Runs a timed word-tapping game in a Unity scene. It builds 2x2, 3x3 and 4x4 pad grids once, then
 * each round fills the active grid with the current word's letters, at most one bonus item and
 * filler letters, all shuffled. Taps must match the word's next letter: a correct tap raises the
 * combo Count, which drives fever mode, and a wrong tap resets it. Item pads and indicator buttons
 * trigger bomb, broom, time, magnet and coin effects. Sound caching leads to Launch, then
 * ShowReady, ShowGo and StartGame via Invoke, after which Update counts down until ReturnMain
 * loads the result scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameMain : MonoBehaviour 
{
    /// <summary>
    /// Incremented once per CreateGrid call that gets past the isPlaying check.
    /// </summary>
    private int round = 0;

	/// <summary>
	/// When true, OnSoundLoaded starts the ready sequence itself; otherwise something outside must
	/// call Launch.
	/// </summary>
	public static bool LaunchIndependant = true;

    /// <summary>
    /// Letters of the current word still to be tapped; SelectWord removes them from the front, so
    /// an empty string means the word is finished and OnPadPress ignores input.
    /// </summary>
    private string word = string.Empty;
    /// <summary>
    /// Full word of the round, kept so UpdateWord can grey out the tapped prefix and EffectMagnet
    /// can order pads by it.
    /// </summary>
    private string wordOriginal = string.Empty;

    private List<string> itemList = new List<string>();

    /// <summary>
    /// Side length of the active grid, so the grid always holds GridCols * GridCols pads.
    /// </summary>
    private int GridCols = 0;

    /// <summary>
    /// Refers to one of padList2, padList3 or padList4, chosen in CreateGrid; all lookups and
    /// indexes below are into that active grid.
    /// </summary>
    private List<GameObject> padList = new List<GameObject>();
    /// <summary>
    /// Pads for each grid size are created once in InitGrids, then hidden and reused every round.
    /// </summary>
    private List<GameObject> padList2 = new List<GameObject>();
    private List<GameObject> padList3 = new List<GameObject>();
    private List<GameObject> padList4 = new List<GameObject>();

    private GameObject AnimContainer;
    private GameObject LetterContainer;
    private GameObject bar;
    private GameObject Teacher;

    private GameObject NextItemContainer;

    private UILabel txtScore;
    private UILabel txtCoin;
    private UILabel TxtWord;
    private UILabel TxtNextWord;

    private GameObject IndiBroom;
    private GameObject IndiMagnet;
    private GameObject IndiBomb;
    private GameObject IndiClock;

    private GameObject PauseContainer;
    private GameObject btnResume;
    private GameObject btnQuit;

    private GameObject btnPause;

    private GameObject ItemTutorial;
    private GameObject btnItemTutorialOk;

    /// <summary>
    /// Cleared while the magnet tween or the bomb animation runs so taps cannot land on moving or
    /// about-to-be-replaced pads.
    /// </summary>
    private bool touchEnabled = true;
    private int mCount = 0;

    /// <summary>
    /// Combo counter; every assignment plays a click, mirrors the value into GameConfig.Combo and
    /// turns fever on only while the value is strictly above GameConfig.FEVER_COUNT, so setting it
    /// to 0 always ends fever.
    /// </summary>
    private int Count
    {
        get
        {
            return mCount;
        }

        set
        {
            mCount = value;
            SoundManager.i.PlayClick(mCount);
            if (mCount > GameConfig.FEVER_COUNT)
            {
                Fever = true;
                Teacher.GetComponent<AnimTeacher>().SetFever(true);
            }
            else
            {
                Fever = false;
                Teacher.GetComponent<AnimTeacher>().SetFever(false);
            }

            GameConfig.Combo = mCount;

        }
    }

	/// <summary>
	/// Unsubscribes and destroys the pads of all three grid lists; padList is not walked because it
	/// refers to one of them.
	/// </summary>
	void OnDestroy()
	{
		GameObject pad = null;
		for(int i=0;i<padList2.Count;i++)
		{
			pad = padList2[i];
			UIEventListener.Get(pad).onPress -= OnPadPress;
			UIEventListener.Get(pad).onDragOver -= OnPadDragOn;
			Destroy(pad);
		}
		
		for(int i=0;i<padList3.Count;i++)
		{
			pad = padList3[i];
			UIEventListener.Get(pad).onPress -= OnPadPress;
			UIEventListener.Get(pad).onDragOver -= OnPadDragOn;
			Destroy(pad);
		}
		
		for(int i=0;i<padList4.Count;i++)
		{
			pad = padList4[i];
			UIEventListener.Get(pad).onPress -= OnPadPress;
			UIEventListener.Get(pad).onDragOver -= OnPadDragOn;
			Destroy(pad);
		}
	}

    private bool mFever = false;

    /// <summary>
    /// The setter returns early when the value is unchanged, so the fever sound, music switch and
    /// animation fire only on a change; entering fever dims the background to half alpha and
    /// leaving it restores full alpha and game music.
    /// </summary>
    private bool Fever
    {
        get
        {
            return mFever; 
        }

        set
        {
            if (mFever == value)
            {
                return;
            }
            mFever = value;
            if (mFever)
            {
                bg.GetComponent<UISprite>().alpha = 0.5f;

                SoundManager.i.PlaySfx(SoundManager.FEVER);
                SoundManager.i.PlayBgm(SoundManager.BGM_FEVER);

                ShowFever();
            }
            else
            {
                SoundManager.i.PlayBgm(SoundManager.BGM_GAME);

                bg.GetComponent<UISprite>().alpha = 1.0f;
            }
        }
    }

    private GameObject bg;

    
	/// <summary>
	/// Looks up scene objects by name and hides the animation, countdown, next-item, tutorial and
	/// pause containers; OnEnable relies on these references being set here first.
	/// </summary>
	private void Awake()
	{
		Application.targetFrameRate = 60;
		
        SoundManager.i.Cache();

        GameData.Init(); 

        GameConfig.Init();

        AnimContainer = GameObject.Find("AnimContainer");
        AnimContainer.SetActive(false);
        LetterContainer = GameObject.Find("LetterContainer");
        bar = transform.FindChild("BGContainer").FindChild("barContainer").FindChild("bar").gameObject;
        Teacher = GameObject.Find("TeacherObj");
        
        AnimCountDown = GameObject.Find("AnimCountDown");
        AnimCountDown.SetActive(false);

        txtScore = GameObject.Find("txtScore").transform.GetComponent<UILabel>();
        txtCoin = GameObject.Find("txtCoin").transform.GetComponent<UILabel>();

        bg = GameObject.Find("gamebg");
 
        TxtWord = GameObject.Find("TxtWord").transform.GetComponent<UILabel>();

        TxtNextWord = GameObject.Find("TxtNextWord").transform.GetComponent<UILabel>();
        TxtNextWord.text = "-";

        NextItemContainer = GameObject.Find("NextItemContainer");
        NextItemContainer.SetActive(false);

        IndiBroom = transform.FindChild("Container").FindChild("IndiBroom").gameObject;
        IndiBomb = transform.FindChild("Container").FindChild("IndiBomb").gameObject;
        IndiMagnet = transform.FindChild("Container").FindChild("IndiMagnet").gameObject;
        IndiClock = transform.FindChild("Container").FindChild("IndiClock").gameObject;

		btnPause = transform.FindChild("Container").FindChild("btnPause").gameObject;

        PauseContainer = GameObject.Find("PauseContainer");
        btnResume = PauseContainer.transform.FindChild("btnResume").gameObject;

        btnQuit = PauseContainer.transform.FindChild("btnQuit").gameObject;

        ItemTutorial = GameObject.Find("ItemTutorial");
        btnItemTutorialOk = GameObject.Find("BtnItemTutorialOk");
        ItemTutorial.SetActive(false);

        PauseContainer.SetActive(false);

        itemTutorialSeen = GameData.IsItemTutorialShown();
	}

	/// <summary>
	/// Subscribes the four item indicators, the pause button and the resume and quit buttons;
	/// OnDisable removes exactly the same handlers.
	/// </summary>
	void OnEnable()
	{
        if (!GameData.AutoSpawn)
        {
            
        }

        UIEventListener.Get(IndiBroom).onPress += OnItem;
        UIEventListener.Get(IndiBomb).onPress += OnItem;
        UIEventListener.Get(IndiMagnet).onPress += OnItem;
        UIEventListener.Get(IndiClock).onPress += OnItem;
        UIEventListener.Get(btnPause).onClick += OnPause;

        btnResume.transform.GetComponent<BtnEffectScript>().OnBtnControl += OnBtnResume;
        btnQuit.transform.GetComponent<BtnEffectScript>().OnBtnControl += OnBtnQuit;
	}

	void OnDisable()
	{
        if (!GameData.AutoSpawn)
        {
            
        }

        // Disabling the object pauses play and music before the handlers are removed.
        PauseGame();

        UIEventListener.Get(IndiBroom).onPress -= OnItem;
        UIEventListener.Get(IndiBomb).onPress -= OnItem;
        UIEventListener.Get(IndiMagnet).onPress -= OnItem;
        UIEventListener.Get(IndiClock).onPress -= OnItem;
        UIEventListener.Get(btnPause).onClick -= OnPause;

        btnResume.transform.GetComponent<BtnEffectScript>().OnBtnControl -= OnBtnResume;
        btnQuit.transform.GetComponent<BtnEffectScript>().OnBtnControl -= OnBtnQuit;
	}

    /// <summary>
    /// Seconds remaining; Update subtracts frame time and the time item adds 10, so it can rise
    /// above GAME_TIME_SEC.
    /// </summary>
    private float time = GameConfig.GAME_TIME_SEC;
 
	public bool IsGameReady = false;

    /// <summary>
    /// Waits 0.2 seconds, then ShowReady starts the ready, go, start chain.
    /// </summary>
    public void Launch()
    {
        Invoke("ShowReady", 0.2f);
    }

    /// <summary>
    /// isPause blocks Update, pad taps and item buttons; isPlaying is true only from StartGame
    /// until time runs out, and CreateGrid does nothing while it is false.
    /// </summary>
    private bool isPause = false;
    private bool isPlaying = false;

    /// <summary>
    /// Prepares a new game: word generation, the item callback, all grids, a zero score display,
    /// then sound caching whose completion event launches the round.
    /// </summary>
    private void Start()
    {
        GameConfig.Init();

        GameConfig.GenerateWords();
        GameConfig.ItemReceiveAction = ItemReceiveAction;

        GameData.PlayGame();

        time = GameConfig.GAME_TIME_SEC;
        CoinEarned = 0;

        InitGrids();

        itemList = new List<string>();

        // The handler is attached before Cache is called so the completion event has a listener
        // when it fires.
        SoundManager.i.OnSoundCached += OnSoundLoaded;
        SoundManager.i.Cache();


        txtScore.text = GameConfig.Score + (string.Empty);
        txtCoin.text = "0";


        WordzAnalytics.SendEvent(WordzAnalytics.PlayGame);
    }

    /// <summary>
    /// Removes itself so readiness and the launch happen only once.
    /// </summary>
    private void OnSoundLoaded()
    {
        SoundManager.i.OnSoundCached -= OnSoundLoaded;

        IsGameReady = true;

        if (LaunchIndependant)
        {            
            Launch();
        }
    }

    /// <summary>
    /// Time.time of the last correct tap, round start or item use, or 0 when no combo timer runs.
    /// While paused, a nonzero value grows by each frame's delta so paused time is not counted:
    /// with a last tap at 10.0 and a 3-second pause it becomes 13.0, so at Time.time 13.5 the gap
    /// is 0.5.
    /// </summary>
    private float timeLastClick = 0;

    void Update()
    {
        if (isPause)
        {
            if (timeLastClick != 0)
            {
                timeLastClick += Time.deltaTime;
            }
            return;
        }

        if (!isPlaying)
        {
            return;
        }



        // Refreshes the next-item display every frame from the front of GameConfig.BonusItem.
        SetNextItem();

        time -= Time.deltaTime;

        // Feeding the whole seconds through the Second setter triggers the spoken and animated
        // countdown cues.
        Second = Mathf.FloorToInt(time);

        if (time <= 0)
        {
            isPlaying = false;
            SoundManager.i.PlaySfx(SoundManager.TIMES_UP);
            SoundManager.i.StopBgm();

            ShowTimesup();
        }

        // The ratio can exceed 1 after a time bonus has pushed time above GAME_TIME_SEC.
        bar.transform.GetComponent<UISprite>().fillAmount = time / GameConfig.GAME_TIME_SEC;
        txtScore.text = GameConfig.Score + (string.Empty);

        if (!touchEnabled)
        {
            timeLastClick = 0;
        }

        // More than 2 seconds without a correct tap or item use resets the combo through
        // FeverTimeOver, whether or not fever is active.
        if (timeLastClick > 0)
        {
            float now = Time.time;
            float duration = now - timeLastClick;

            if (duration > 2)
            {
                timeLastClick = 0;
                FeverTimeOver();
            }

        }

    }

    private int mSeconds = 0;
    /// <summary>
    /// The setter reacts only when the whole-second value changes, so each cue fires once: at 30
    /// the keep-it-up sound, and at 5 down to 1 a matching sound and animation, such as
    /// "countdown3" while between 3 and 4 seconds remain.
    /// </summary>
    private int Second
    {
        get
        {
            return mSeconds;
        }
        set
        {
            if (mSeconds == value)
            {
                return;
            }

            mSeconds = value;

            if (mSeconds == 30)
            {
                SoundManager.i.PlaySfx(SoundManager.KEEP_IT_UP);
            }

            if (mSeconds >= 1 && mSeconds <= 5)
            {
                SoundManager.i.PlaySfx("countdown" + mSeconds);
                AnimCountDown.SetActive(true);
                AnimCountDown.transform.GetComponent<UICustomSpriteAnimation>().namePrefix = "countdown" + mSeconds;
                AnimCountDown.transform.GetComponent<UICustomSpriteAnimation>().loop = false;
                AnimCountDown.transform.GetComponent<UICustomSpriteAnimation>().Play();
            }
        }
    }

    private GameObject AnimCountDown;

    private string nextItemName = string.Empty;
    
    /// <summary>
    /// Starts a round: it hides the old pads, takes the round's word, appends the first queued
    /// bonus item if any, and pads the rest with filler letters. With a 3x3 grid, a 3-letter word
    /// and a one-character item, count is 9 - 4 = 5 filler letters. The shuffled list is dealt to
    /// the pads in order, so it must hold at least padList.Count entries.
    /// </summary>
    private void CreateGrid()
	{      
        if (!isPlaying)
        {
            return; 
        }

        round++;

		RemoveCurrentPads();

        word = GameConfig.GetWordOnRound();
        wordOriginal = word;

        GridCols = GameConfig.GetCols(word.Length);
        
        string totalItemLetter = word;
        // Only one bonus item is consumed per round, taken from the front of the queue.
        if (GameConfig.BonusItem.Count > 0)
        {
            string item = GameConfig.BonusItem[0];
            GameConfig.BonusItem.RemoveAt(0);
            totalItemLetter = word + item;
        }



        TxtWord.text = word;

        // Starting the combo timer at round start means the 2-second timeout also covers the first
        // tap of a word.
        timeLastClick = Time.time;
        UpdateWord();

        GameConfig.CheckNextCoin();

        int count = GridCols * GridCols - totalItemLetter.Length;
        string optionWord = GameConfig.GetOptionWord(word, count);

        totalItemLetter += optionWord;

        List<string> letterList = GameConfig.ShuffleList(GameConfig.StringToList(totalItemLetter));

        // Hiding must happen before this reassignment so the previous grid's pads, possibly
        // another size, are the ones turned off.
        if (GridCols == 2)
        {
            padList = padList2;
        }
        else if (GridCols == 3)
        {
            padList = padList3;
        }
        else if (GridCols == 4)
        {
            padList = padList4;
        }

        for (int i = 0; i < padList.Count; i++)
        {
            GameObject pad = padList[i];
            pad.SetActive(true);

            string letter = letterList[i];
            // Pads hold upper-case letters; SelectWord compares both sides in upper case.
            pad.transform.GetComponent<PadScript>().SetLetter(letter.ToUpper());
        }

        string nextWord = GameConfig.GetNextWord();
        TxtNextWord.text = nextWord.ToUpper();

        
	}

	private void RemoveCurrentPads()
	{
        foreach (GameObject pad in padList)
        {
            pad.SetActive(false);
        }
	}

	/// <summary>
	/// Dragging onto a pad counts as a press, so sliding a finger across pads taps each one.
	/// </summary>
	void OnPadDragOn(GameObject pad)
	{
        OnPadPress(pad, true);
	}

	/// <summary>
	/// Handles press-down only; releases fall through without effect. Item pads are checked first
	/// and do not touch the word or combo. A correct letter marks and disables the pad, records the
	/// letter and restarts the combo timer; a wrong one zeroes Count and stops the timer. A
	/// finished word schedules the next grid.
	/// </summary>
	void OnPadPress(GameObject pad, bool isPressed)
    {

        if(isPause)
        {                       
            return;
        }

        if (!isPlaying)
        {
            return;
        }        

		if(!touchEnabled)
		{
			return;
		}
				
		if(word == string.Empty)
		{
			return;
		}
		
        float duration = 0;
		if(isPressed)
		{
            string letter = pad.transform.GetComponent<PadScript>().letter;

            bool isPerformItem = PerformItem(letter);


            if (isPerformItem)
            {
                pad.transform.GetComponent<PadScript>().SetPadActive(false);
                return;
            }


            bool isCorrect = SelectWord(letter);

			

            if (isCorrect)
			{
				
                pad.transform.GetComponent<PadScript>().Correct();
                pad.transform.GetComponent<PadScript>().SetPadActive(false);                

                GameConfig.AddLetter(letter);


		        if (timeLastClick != 0)
                {
                    float now = Time.time;
                    duration = now - timeLastClick;

                    timeLastClick = now;
                }
                else
                {
                    timeLastClick = Time.time; 
                }

                

			}
			else
			{
				// Zeroing Count also switches fever off through the Count and Fever setters.
				Count = 0;

                timeLastClick = 0;

				ShowWrong(pad);
			}

            
            UpdateWord();

            
			if(word == string.Empty)
			{
				NextWord();
                SoundManager.i.PlaySfx(SoundManager.WORD_CLEAR);
			}
		}		
	}

    /// <summary>
    /// Plays the angry sound, restores the background and zeroes Count, which also turns fever off.
    /// </summary>
    private void CancelFever()
    {
        SoundManager.i.PlaySfx(SoundManager.TEACHER_MAD);

        bg.GetComponent<UISprite>().alpha = 1.0f;
        Count = 0;
    }

    private void ShowWrong(GameObject pad)
    {
        pad.transform.GetComponent<PadScript>().Wrong();

        SoundManager.i.PlaySfx(SoundManager.TEACHER_MAD);

        Teacher.GetComponent<AnimTeacher>().PlayAnimCount(AnimTeacher.TEACHER_MAD, 3);
    }

    /// <summary>
    /// Sets alpha and music directly as well as through Count = 0, so the game look is restored
    /// even when Fever was already false.
    /// </summary>
    private void FeverTimeOver()
    {
        bg.GetComponent<UISprite>().alpha = 1.0f;
        Count = 0;
        timeLastClick = 0;

        SoundManager.i.PlayBgm(SoundManager.BGM_GAME);
    }


    /// <summary>
    /// True for any of the five item letters; EffectBroom uses it to keep item pads on the board.
    /// </summary>
    private bool IsItem(string letter)
    {
        if (letter == GameConfig.ITEM_LETTER_BOMB)
        {
            return true;
        }

        if (letter == GameConfig.ITEM_LETTER_BROOM)
        {
            return true;
        }

        if (letter == GameConfig.ITEM_LETTER_TIME)
        {
            return true;
        }

        if (letter == GameConfig.ITEM_LETTER_MAGNET)
        {
            return true;
        }

        if (letter == GameConfig.ITEM_LETTER_COIN)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true when the letter is an item and its effect was applied; any item use also
    /// restarts the combo timer. The time item adds 10 seconds and hides the countdown animation,
    /// and the coin item adds the coin multiplier both to the saved GameData.Coin and, through
    /// EarnCoin, to this game's total.
    /// </summary>
    private bool PerformItem(string letter)
    {
        timeLastClick = Time.time;


        if (letter == GameConfig.ITEM_LETTER_BOMB)
        {
            EffectBomb();
            return true;
        }

        if (letter == GameConfig.ITEM_LETTER_BROOM)
        {
            EffectBroom();
            return true;
        }

        if (letter == GameConfig.ITEM_LETTER_TIME)
        {
            SoundManager.i.PlaySfx(SoundManager.ITEM_TIME);

            ShowAnim("time_bonus");

            time += 10;
            AnimCountDown.SetActive(false);
            return true;
        }

        if (letter == GameConfig.ITEM_LETTER_MAGNET)
        {
            EffectMagnet();
            return true;
        }

        if (letter == GameConfig.ITEM_LETTER_COIN)
        {
            SoundManager.i.PlaySfx(SoundManager.COIN_COLLECT);

            EarnCoin();


            GameData.Coin += GameData.GetCoinMultiplier();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Slides the word's pads into the first slots in reading order and the remaining pads into the
    /// following slots. For a 3x3 grid and "CAT", C goes to slot 0 at the top left, A to slot 1, T
    /// to slot 2, and the six other pads fill slots 3 to 8 in list order. Input is blocked for 0.5
    /// seconds while the staggered tweens run.
    /// </summary>
    private void EffectMagnet()
    {
        touchEnabled = false;
        bool[] filled = new bool[GridCols * GridCols];

        int i = 0;
        
        List<int> indexList = new List<int>();
        for (i = 0; i < wordOriginal.Length; i++)
        {
            string letter = wordOriginal[i].ToString();
            // Indexes already chosen are excluded, so a repeated letter maps to a different pad
            // each time; every letter of wordOriginal is on the grid because CreateGrid places the
            // whole word.
            GameObject pad_ = FindAnyExclude(letter, indexList);

            int index = padList.IndexOf(pad_);
            indexList.Add(index);

            filled[index] = true;

            Vector3 pos_ = GetPos(GridCols, i);
            
            pad_.GetComponent<TweenPosition>().SetStartToCurrentValue();
            pad_.GetComponent<TweenPosition>().to = pos_;
            pad_.GetComponent<TweenPosition>().duration = 0.1f;
            
            pad_.GetComponent<TweenPosition>().delay = 0.02f * i;
            pad_.GetComponent<TweenPosition>().PlayForward();
            

            pad_.GetComponent<PadScript>().ShowHint(0.3f+0.02f*i);
        }


        int slot = wordOriginal.Length;
        for (i = 0; i < (GridCols * GridCols); i++)
        {
            if (!filled[i])
            {
                GameObject pad = padList[i];
                Vector3 pos = GetPos(GridCols, slot);

                pad.GetComponent<TweenPosition>().SetStartToCurrentValue();
                pad.GetComponent<TweenPosition>().to = pos;
                pad.GetComponent<TweenPosition>().duration = 0.1f;
                // Delays continue after the word's last pad, so the other pads move after the word
                // pads.
                pad.GetComponent<TweenPosition>().delay = 0.02f * (wordOriginal.Length - 1) + (slot * 0.02f);
                pad.GetComponent<TweenPosition>().PlayForward();

                ++slot;
            }
        }


        ShowAnim("magnet");
        
        SoundManager.i.PlaySfx(SoundManager.ITEM_MAGNET);

        Invoke("ResetTouch", 0.5f);
		
	}

    private void ResetTouch()
    {
        touchEnabled = true;
    }

    /// <summary>
    /// Maps a row-major slot index to a local position: columns step right by pad_Offset and rows
    /// step down from the top-left origin. For grid 3, spacing is 98 from (-98, 98), so slot 4 is
    /// (0, 0); for grid 4, spacing is 72 from (-108, 108), so slot 5 is (-36, 36); for grid 2, slot
    /// 3 is (72, -72).
    /// </summary>
    private Vector3 GetPos(int grid, int index)
    {

                float pad_X = -60;
                float pad_Y = 60;
                float pad_Offset = 120;
        

                
                    pad_X = -72;
                    pad_Y = 72;
                    pad_Offset = 144;
                


                if (grid == 2)
                {
                    
                        pad_X = -72;
                        pad_Y = 72;
                        pad_Offset = 144;
                    
                }
                else if (grid == 3)
                {
                    
                        pad_Offset = 98;
                        pad_X = -pad_Offset;
                        pad_Y = pad_Offset;
                    
                }
                else if (grid == 4)
                {
                    
                        pad_Offset = 72;
                        pad_X = (-1 * pad_Offset / 2) * 3;
                        pad_Y = (pad_Offset / 2) * 3;
                    
                }

        int pad_StepX = index % grid;
        int pad_StepY = Mathf.FloorToInt(index / grid);

        return new Vector3(pad_X + pad_StepX * pad_Offset, pad_Y - pad_StepY * pad_Offset, 0);
    }

	
    /// <summary>
    /// After a 0.3-second pause the next grid is built; CreateGrid returns early if time ran out in
    /// between.
    /// </summary>
    void NextWord()
    {
        UpdateWord();

        Teacher.GetComponent<AnimTeacher>().PlayAnimCount(AnimTeacher.TEACHER_HAPPY, 1);
        Invoke("CreateGrid", 0.3f);
    }

    /// <summary>
    /// Compares the first remaining letter case-insensitively; on a match it drops that letter and
    /// increments Count. For example, word "AT" with letter "a" leaves "T". The caller ensures word
    /// is not empty.
    /// </summary>
    public bool SelectWord(string letter)
    {
        if (word[0].ToString().ToUpper() == letter.ToUpper())
        {            
            word = word.Remove(0, 1);
            Count = Count + 1;

            return true;
        }

        return false;
    }

    private void RemoveFirstLetter()
    {
		
    }

    /// <summary>
    /// Records every remaining letter through GameConfig.AddLetter as if it had been tapped,
    /// without raising Count. The bang animation then leads through OnPlayedNext and OnPlayedThird
    /// to a new grid. Touch stays off until OnPlayedThird; once time is up, no animation plays and
    /// no grid follows.
    /// </summary>
    private void EffectBomb()
    {
        touchEnabled = false;

        for (int i = 0; i < word.Length; i++)
        {
            string letter = word[i].ToString();
            GameConfig.AddLetter(letter);
        }


        SoundManager.i.PlaySfx(SoundManager.ITEM_BOMB);

        if (time <= 0)
        {
            return;
        }

        AnimContainer.SetActive(true);
        AnimContainer.transform.GetComponent<UICustomSpriteAnimation>().namePrefix = "bang";
        AnimContainer.transform.GetComponent<UICustomSpriteAnimation>().Play();
        AnimContainer.transform.GetComponent<UICustomSpriteAnimation>().onPlayed += OnPlayedNext;

        
    }

    /// <summary>
    /// Unsubscribes first so the handler runs once per bomb, then waits 0.2 seconds before the
    /// board is replaced.
    /// </summary>
    void OnPlayedNext()
    {
        AnimContainer.transform.GetComponent<UICustomSpriteAnimation>().onPlayed -= OnPlayedNext;

        Invoke("OnPlayedThird", 0.2f);
    }

    void OnPlayedThird()
    {
        AnimContainer.SetActive(false);

        touchEnabled = true;
        // Clearing word before CreateGrid means the skipped word is treated as finished.
        word = string.Empty;

        CreateGrid();

    }

    /// <summary>
    /// For each remaining letter, keeps one distinct active pad with that letter, plus every item
    /// pad, and disables all others. With "AT" left and active pads A, A, T, X and one item, the
    /// first A, the T and the item stay, while the second A and X go.
    /// </summary>
    private void EffectBroom()
    {
        int i = 0;

        List<GameObject> fill = new List<GameObject>();

        List<int> indexList = new List<int>();
        for (i = 0; i < word.Length; i++)
        {
            string letter = word[i].ToString();
            GameObject pad = FindPad(letter, indexList);
            fill.Add(pad);

            indexList.Add(padList.IndexOf(pad));
        }

        i = 0;
        for (; i < padList.Count; i++)
        {
            GameObject pad = padList[i];

            if (IsItem(pad.transform.GetComponent<PadScript>().letter))
            {
                continue;
            }

            if (fill.IndexOf(pad) == -1)
            {
                pad.transform.GetComponent<PadScript>().SetPadActive(false);
                
            }
        }

        SoundManager.i.PlaySfx(SoundManager.ITEM_ERASE);

        ShowAnim("sweep");
    }

    /// <summary>
    /// The first pass takes a pad with the letter whose PadActive is false; only if none is found
    /// does the second pass take any unchosen pad with that letter. The result is null when neither
    /// pass finds one.
    /// </summary>
    private GameObject FindAnyExclude(string letter, List<int> indexList)
    {
        for(int i=0;i<padList.Count;i++)
        {
            if (indexList.IndexOf(i) > -1)
            {
                continue;
            }

            GameObject obj = padList[i];
            PadScript pad = obj.transform.GetComponent<PadScript>();
            if (pad.letter == letter && !pad.PadActive)
            {
                return obj;
            }
        }

        for(int i=0;i<padList.Count;i++)
        {
            if (indexList.IndexOf(i) > -1)
            {
                continue;
            }

            GameObject obj = padList[i];
            if (obj.transform.GetComponent<PadScript>().letter == letter)
            {
                return obj;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first pad in the active grid with the letter, active or not, or null.
    /// </summary>
    private GameObject FindAnyPad(string letter)
    {
        foreach (GameObject obj in padList)
        {
            if (obj.transform.GetComponent<PadScript>().letter == letter)
            {
                return obj;
            }
        }

        return null;
    }

    /// <summary>
    /// Like FindAnyExclude but accepts only active pads and has no fallback, returning null when
    /// none match.
    /// </summary>
    private GameObject FindPad(string letter, List<int> indexList)
    {
        for (int i = 0; i < padList.Count; i++)
        {
            if (indexList.IndexOf(i) > -1)
            {
                continue;
            }

            GameObject obj = padList[i];            
            string letter_ = obj.transform.GetComponent<PadScript>().letter;

            if (letter_ == letter && obj.transform.GetComponent<PadScript>().PadActive)
            {
                return obj;
            }
        }

        return null;
    }

    /// <summary>
    /// The result scene is loaded after 2 seconds by Invoke, independent of when the animation
    /// reports completion.
    /// </summary>
    private void ShowTimesup()
    {
        AnimCountDown.SetActive(false);

        AnimContainer.SetActive(true);
        AnimContainer.transform.GetComponent<UICustomSpriteAnimation>().namePrefix = "timesup";
        AnimContainer.transform.GetComponent<UICustomSpriteAnimation>().Play();
        AnimContainer.transform.GetComponent<UICustomSpriteAnimation>().onPlayed += OnPlayedEnd;

        Invoke("ReturnMain", 2);
    }

    private void OnPlayedEnd()
    {
        AnimContainer.transform.GetComponent<UICustomSpriteAnimation>().onPlayed -= OnPlayedEnd;
    }

    /// <summary>
    /// Does nothing once time has run out, which leaves AnimContainer to the times-up animation.
    /// </summary>
    private void ShowAnim(string animName)
    {
        if (time <= 0)
        {
            return;
        }

        AnimContainer.SetActive(true);
        AnimContainer.transform.GetComponent<UICustomSpriteAnimation>().namePrefix = animName;
        AnimContainer.transform.GetComponent<UICustomSpriteAnimation>().Play();
        AnimContainer.transform.GetComponent<UICustomSpriteAnimation>().onPlayed += OnPlayed;
    }

    private void ShowFever()
    {
        if (time <= 0)
        {
            return;
        }

        AnimContainer.SetActive(true);
        AnimContainer.transform.GetComponent<UICustomSpriteAnimation>().namePrefix = "fever.swf";
        AnimContainer.transform.GetComponent<UICustomSpriteAnimation>().Play();
        AnimContainer.transform.GetComponent<UICustomSpriteAnimation>().onPlayed += OnPlayed;
    }

    /// <summary>
    /// Besides removing itself, this sets onPlayed to null, so every other handler still attached
    /// to the animation is dropped too.
    /// </summary>
    private void OnPlayed()
    {
        AnimContainer.transform.GetComponent<UICustomSpriteAnimation>().onPlayed -= OnPlayed;
        AnimContainer.transform.GetComponent<UICustomSpriteAnimation>().onPlayed = null;

        AnimContainer.SetActive(false);
    }

    /// <summary>
    /// Plays "ready", then after 1 second ShowGo, then after 0.4 more seconds StartGame, which
    /// enables play and builds the first grid.
    /// </summary>
    private void ShowReady()
    {
        SoundManager.i.PlaySfx(SoundManager.READY);

        AnimContainer.SetActive(true);
        AnimContainer.transform.GetComponent<UISprite>().name = "ready.swf/0000";
        AnimContainer.transform.GetComponent<UICustomSpriteAnimation>().namePrefix = "ready.swf";
        AnimContainer.transform.GetComponent<UICustomSpriteAnimation>().Play();

        Invoke("ShowGo", 1f);
    }

    private void ShowGo()
    {
        SoundManager.i.PlaySfx(SoundManager.GO);

        AnimContainer.transform.GetComponent<UISprite>().name = "go.swf/0000";
        AnimContainer.transform.GetComponent<UICustomSpriteAnimation>().namePrefix = "go.swf";
        AnimContainer.transform.GetComponent<UICustomSpriteAnimation>().Play();

        Invoke("StartGame", 0.4f);
    }

    /// <summary>
    /// isPlaying must be set before CreateGrid, which returns immediately while it is false.
    /// </summary>
    private void StartGame()
    {
        isPlaying = true;

        AnimContainer.SetActive(false);

        SoundManager.i.PlayBgm(SoundManager.BGM_GAME);


        CreateGrid();
    }

    /// <summary>
    /// Hands the score and coin total to the result scene through static fields before loading it.
    /// </summary>
    private void ReturnMain()
    {
        GameResultScript.Score = GameConfig.Score;
        GameResultScript.CoinEarned = CoinEarned;

        Application.LoadLevel("SceneResultNew");
    }

    /// <summary>
    /// Creates every pad up front: 4, 9 and 16 pads from prefabs named like "Letter3x3", parented
    /// to LetterContainer, wired to the tap handlers and hidden.
    /// </summary>
    private void InitGrids()
    {
        padList = new List<GameObject>();
        padList2 = new List<GameObject>();
        padList3 = new List<GameObject>();
        padList4 = new List<GameObject>();

        for (int grid = 2; grid <= 4; grid++)
        {


            float pad_X = -60;
            float pad_Y = 60;
            float pad_Offset = 120;

            if (grid == 3)
            {
                pad_X = -94;
                pad_Y = 94;
                pad_Offset = 94;
            }
            else if (grid == 4)
            {
                pad_X = -102;
                pad_Y = 102;
                pad_Offset = 68;
            }

            Vector3 scale = new Vector3(1, 1, 1);
            int index = 0;
            for (int step_y = 0; step_y < grid; ++step_y)
            {
                for (int step_x = 0; step_x < grid; ++step_x)
                {
                    // Row-major index, the same numbering GetPos and the shuffled letter list use.
                    index = (step_y * grid) + step_x;

                    string resName = "Letter" + grid + "x" + grid;
                    GameObject pad = NGUITools.AddChild(this.LetterContainer, Resources.Load(resName) as GameObject);
                    pad.transform.localScale = scale;


                    pad.transform.localPosition = GetPos(grid, index);
                    pad.transform.GetComponent<PadScript>().main = this;
                    UIEventListener.Get(pad).onPress += OnPadPress;
                    UIEventListener.Get(pad).onDragOver += OnPadDragOn;
                
                    if (grid == 2)
                    {
                        padList2.Add(pad);
                    }
                    else if (grid == 3)
                    {
                        padList3.Add(pad);
                    }
                    else if (grid == 4)
                    {
                        padList4.Add(pad);
                    }

                    pad.SetActive(false);
                }

            }
        }
    }






    /// <summary>
    /// Builds NGUI colour markup that greys the tapped prefix. For "CAT" with "T" left, position is
    /// 2 and the text is "[BFBFBF]CA[-]T". With nothing tapped it is "[BFBFBF][-]CAT", and with the
    /// word finished no "[-]" is added, so the whole word is grey.
    /// </summary>
    private void UpdateWord()
    {
        int position = wordOriginal.Length - word.Length;

        string wordArgb = "[BFBFBF]";
        for (int i = 0; i < wordOriginal.Length; i++)
        {
            if (position == i)
            {
                wordArgb += "[-]";
            }

            wordArgb += wordOriginal[i].ToString();
        }

        
        TxtWord.text = wordArgb;
        
    }






    /// <summary>
    /// Registered as GameConfig.ItemReceiveAction in Start; sends "ItemFilled" with the item to
    /// this object and all of its children.
    /// </summary>
    public void ItemReceiveAction(string item)
    {
        BroadcastMessage("ItemFilled", item);
    }
    
    /// <summary>
    /// Shows the item that the next CreateGrid will consume, or an empty string when the queue is
    /// empty.
    /// </summary>
    void SetNextItem()
    {
        string item = string.Empty;
        if (GameConfig.BonusItem.Count > 0)
        {
            item = GameConfig.BonusItem[0];
        }


        NextItemContainer.transform.GetComponent<NextItemScript>().SetItem(item);
    }


	/// <summary>
	/// Acts on press-down while not paused, and only when the indicator's Count is exactly 1; the
	/// item's effect is applied, then Spawn is called on the indicator.
	/// </summary>
	void OnItem(GameObject btn, bool pressed)
	{
        if (!pressed)
        {
            return;
        }

        if (isPause)
        {
            return;
        }

        IndiGameItem item = btn.transform.GetComponent<IndiGameItem>();
		
        if(item.Count != 1)
        {
            return;
        }

        string letter = item.Letter;
        
        // perform item
        PerformItem(letter);

        item.Spawn();

	}

    /// <summary>
    /// The quit branch does nothing here; quitting goes through OnBtnQuit on the button's
    /// BtnEffectScript.
    /// </summary>
    void OnPause(GameObject btn)
    {
        if (btn == btnPause)
        {
            
			SoundManager.i.Hit();
            PauseGame();
        }
        else if (btn == btnResume)
        {
            ResumeGame();
        }
        else if (btn == btnQuit)
        {
            
        }
    }

    void ResumeGame( )
    {
        isPause = false;
        transform.FindChild("Container").gameObject.SetActive(true);
        PauseContainer.SetActive(false);

        SoundManager.i.ResumeBgm();
    }

    /// <summary>
    /// Resets both pause-menu buttons' press state, then hides the gameplay Container, shows the
    /// pause menu and pauses music.
    /// </summary>
    void PauseGame()
    {
        btnResume.transform.GetComponent<BtnEffectScript>().ResetPress();
        btnQuit.transform.GetComponent<BtnEffectScript>().ResetPress();

        isPause = true;
        transform.FindChild("Container").gameObject.SetActive(false);
        PauseContainer.SetActive(true);

        SoundManager.i.PauseBgm();
    }


    void OnBtnResume()
    {
        ResumeGame();
    }

    /// <summary>
    /// Loads the other scene directly, without passing through the result scene.
    /// </summary>
    void OnBtnQuit()
    {
        Application.LoadLevel("SceneBus");
    }

    /// <summary>
    /// Pauses input and the timer, hides the pause button and waits for the OK button, whose
    /// handler removes itself after one press.
    /// </summary>
    void ShowItemTutorial()
    {
        isPause = true;

        btnPause.SetActive(false);
        ItemTutorial.SetActive(true);

        btnItemTutorialOk.transform.GetComponent<BtnEffectScript>().OnLaunchBtn += OnItemTutorialOk;

    }

    void OnItemTutorialOk(GameObject btn)
    {
        btnItemTutorialOk.transform.GetComponent<BtnEffectScript>().OnLaunchBtn -= OnItemTutorialOk;



        isPause = false;
        ItemTutorial.SetActive(false);
        btnPause.SetActive(true);


        // Saves that the tutorial was seen and sets the local flag, so CheckItemTutorial will not
        // show it again.
        GameData.ItemTutorialShown();
        itemTutorialSeen = true;
    }


    private bool itemTutorialSeen = false;
    /// <summary>
    /// Shows the item tutorial only if neither the saved data nor this game has marked it as seen.
    /// </summary>
    public void CheckItemTutorial()
    {        
        if (itemTutorialSeen)
        {
            return;
        }

        ShowItemTutorial();        
    }

    private int CoinEarned = 0;
    /// <summary>
    /// Each coin adds the current multiplier to CoinEarned. With multiplier 2, three coins make
    /// CoinEarned 6 and the label reads "3 x 2"; with multiplier 1 it reads "3".
    /// </summary>
    private void EarnCoin()
    {
        CoinEarned = CoinEarned + GameData.GetCoinMultiplier();
        if (GameData.GetCoinMultiplier() == 1)
        {
            txtCoin.text = CoinEarned + (string.Empty);
        }
        else
        {
            int coin = CoinEarned / GameData.GetCoinMultiplier();
            txtCoin.text = coin + " x " + GameData.GetCoinMultiplier();
        }
    }


}
