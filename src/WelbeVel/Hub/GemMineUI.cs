/*
 * Runs the gem mine page, a timed mine that fills a cart with gems over a set number of hours. It
 * also gives access to stored treasure chests. Gem order and the run's end time come from
 * GemMineSaveData. MenuUpdate rebuilds the page: it starts or shows a run and spawns the gem
 * icons. A five-second tween then drives SetCartPosition up to the current fill, and from that
 * point Update refreshes the texts and cart every frame. Collecting pays out the gems earned so
 * far and ends the run; with the product purchased, MenuUpdate then starts a new one. Treasure
 * buttons show how many chests are stored. Opening one spends a chest, loads the treasure scene
 * and plays the opening animation.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Analytics;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.UI;
using WelbeVel.MiniGames.Treasury;
using WelbeVel.TimeTools;
using WelbeVel.UI;
using WelbeVel.Utility;

namespace WelbeVel.Hub
{
    public class GemMineUI : PageBase
    {
        [Header("GemMineUI")]
        [SerializeField]
        protected int MaxGems = 5;

        [SerializeField]
        protected long MaxHours = 24;

        public int MaxDays = 7;

        public int UnlockLvl = 1;

        public int MaxTreasures = 5;


        public GemItemUI[] GemsPrefabs;

        [Header("Treasures")]
        public TreasuryItemsData TreasuryItemsData;
        public GemMineTreasureButton TreasureButtonPrefab;
        public Transform SpawnParent;
        public GameObject TreasuryUI;
        /// <summary>
        /// One button per treasure slot, created once in Awake. SetTreasureUI decides which ones
        /// show as full.
        /// </summary>
        protected GemMineTreasureButton[] _treasureButtons;

        [Header("Localization")]
        [I2.Loc.TermsPopup]
        public string ActiveStateLocalization = "GemMine/Active";
        [I2.Loc.TermsPopup]
        public string InActiveStateLocalization = "GemMine/InActive";
        [I2.Loc.TermsPopup]
        public string DayLocalization = "GemMine/Day";
        [I2.Loc.TermsPopup]
        public string DaysLocalization = "GemMine/Days";
        [I2.Loc.TermsPopup]
        public string FullLocalization = "GemMine/Full";
        /// <summary>
        /// Cached translations of the terms above, refreshed by SetLocalizationText whenever the
        /// language changes, so per-frame text building needs no lookups.
        /// </summary>
        protected string _activeStateLocalization;
        protected string _inActiveStateLocalization;
        protected string _dayLocalization;
        protected string _daysLocalization;
        protected string _fullLocalization;

        [Header("IAP")]
        [IAPProductsName]
        public string ProductId;
        protected IAPProduct _product;

        [Header("Cart")]
        public RectTransform Cart;
        public RectTransform StartPoint;
        public RectTransform EndPoint;
        public RectTransform[] CartGems;

        [Header("UI")]
        public UnityEngine.UI.Text PriceText;
        public UIButton BuyButton;
        public UIButton CollectGemsButton;
        public RectTransform GemImageSpawn;
        public UnityEngine.UI.Text InCardText;
        public UnityEngine.UI.Text RemainingTimeText;
        public UnityEngine.UI.Text NextGemTimeText;
        public UnityEngine.UI.Text GemMineCurrentState;
        public UnityEngine.UI.Text NextTreasureText;
        protected TimeInfo _timeInfo;
        protected List<GemItemUI> _spawnedGems = new List<GemItemUI>();

        [Header("Cheats")]
        public long CheatTime = 0;

        // Internal Variables
        protected Tween _cartTween;
        /// <summary>
        /// The cart fill last passed to SetCartPosition, from 0 to 1. CalcGemAmount uses it to
        /// count how many gems are currently shown as earned.
        /// </summary>
        protected float _currentPos;
        protected GemMineSaveData _gemMineSaveData;
        protected GemMineTreasureSaveData _treasureSaveData;
        protected GemMineTab _gemMineTab;
        TreasuryItemsData.TreasureInfo curInfo;
        List<TreasureItem> curRewards;

        protected virtual void Awake()
        {
            // Loads the save before anything else, because the TimeInfo and later MenuUpdate calls
            // read its end time and gem list.
            _gemMineSaveData = GemMineSaveData.Load();

            _timeInfo = new TimeInfo(_gemMineSaveData.Time, MaxHours);
            _product = IAPManager.Instance.GetProduct(ProductId);
            if (_product.IsPurchased == false)
            {
                AnalyticsManager.CreateEvent("GemMine", "Opened while unpurchased");
            }

            // The price label is filled in by a callback once the store metadata arrives, not in
            // this call.
            if (PriceText != null && _product != null)
            {
                _product.GetProductMetadata((a) =>
                {
                    PriceText.text = a.localizedPriceString;
                });
            }

            if (CollectGemsButton != null)
            {
                CollectGemsButton.onClick.AddListener(OnClickCollectGems);
            }
            if (BuyButton != null)
            {
                BuyButton.onClick.AddListener(OnClickBuy);
            }

            // Treasure buttons are built once here, so SetTreasureUIActive and SetTreasureUI can
            // index _treasureButtons from the first MenuUpdate onward.
            SpawnTreasureButtons();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Each subscription in OnEnable is undone in OnDisable, so a page that is reopened
            // does not end up handling the same event twice.
            I2.Loc.LocalizationManager.OnLocalizeEvent += SetLocalizationText;
            SetLocalizationText();

            IAPManager.Instance.OnPurchase.AddListener(OnProductPurchase);
            // Clears the debug time offset each time the page opens, so the clock does not stay
            // shifted from a previous visit.
            CheatTime = 0;
            if (_product != null)
            {
                // When this product is bought the whole page is rebuilt through MenuUpdate.
                _product.OnPurchase += MenuUpdate;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            I2.Loc.LocalizationManager.OnLocalizeEvent -= SetLocalizationText;
            IAPManager.Instance.OnPurchase.RemoveListener(OnProductPurchase);
            if (_product != null)
            {
                _product.OnPurchase -= MenuUpdate;
            }
            // Stops the cart tween and removes the spawned gem icons, so the next MenuUpdate
            // starts from an empty cart.
            ResetGemMine();
        }

        protected virtual void SetLocalizationText()
        {
            _activeStateLocalization = I2.Loc.ScriptLocalization.Get(ActiveStateLocalization);
            _inActiveStateLocalization = I2.Loc.ScriptLocalization.Get(InActiveStateLocalization);
            _dayLocalization = I2.Loc.ScriptLocalization.Get(DayLocalization);
            _daysLocalization = I2.Loc.ScriptLocalization.Get(DaysLocalization);
            _fullLocalization = I2.Loc.ScriptLocalization.Get(FullLocalization);
        }

        /// <summary>
        /// Logs an analytics event only when the purchase reported by the store is this page's
        /// product. Other purchases are ignored.
        /// </summary>
        protected virtual void OnProductPurchase(IAPProduct product)
        {
            if (product == null || _product == null)
            {
                return;
            }
            if (_product == product)
            {
                AnalyticsManager.CreateEvent("GemMine", "Purchased");
            }
        }

        /// <summary>
        /// Kills the running tween before the gems are destroyed. Otherwise the tween would keep
        /// calling SetCartPosition against a list that is being cleared.
        /// </summary>
        protected void ResetGemMine()
        {
            if (_cartTween != null)
            {
                _cartTween.Kill();
            }

            foreach (var g in _spawnedGems)
            {
                if (g != null)
                {
                    Destroy(g.gameObject);
                }
            }
            _spawnedGems.Clear();
        }

        /// <summary>
        /// Each entry of gemIndex picks a prefab from GemsPrefabs, so every value must be below
        /// GemsPrefabs.Length.
        /// </summary>
        protected virtual void SpawnGems(int[] gemIndex)
        {
            ResetGemMine();

            for (int i = 0; i < gemIndex.Length; i++)
            {
                var newObj = Instantiate(GemsPrefabs[gemIndex[i]].gameObject, GemImageSpawn);
                ((RectTransform)newObj.transform).ResetLocalRectTransform();
                GemItemUI ui = newObj.GetComponent<GemItemUI>();
                // Staggers the appearance by 0.15 seconds per gem. The fourth gem (i = 3) appears
                // 0.45 seconds after the first.
                ui.SetActive(true, i * 0.15f);
                _spawnedGems.Add(ui);
            }
        }

        /// <summary>
        /// value runs from 0 (empty, at StartPoint) to 1 (full, at EndPoint) and moves the cart
        /// along that line.
        /// </summary>
        protected virtual void SetCartPosition(float value)
        {
            Cart.transform.localPosition = Vector3.Lerp(StartPoint.localPosition, EndPoint.localPosition, value);

            // Adds one to the count of cart gems, so the last one only shows near full. With 4
            // cart gems and value 0.5, floor(5 × 0.5) = 2 shows gems 0 and 1. Value 0.8 gives 4,
            // which shows all of them.
            float gemCount = Mathf.FloorToInt((CartGems.Length + 1) * value);
            for (int i = 0; i < CartGems.Length; i++)
            {
                if (CartGems[i] != null)
                {
                    CartGems[i].gameObject.SetActive((i + 1) <= gemCount);
                }
            }

            if (_spawnedGems != null)
            {
                // The same fill decides how many spawned gems have been earned. With 5 gems and
                // value 0.5, floor(2.5) = 2, so gems 0 and 1 play a jump toward the first cart
                // gem. The IsPlaying test keeps a jump from restarting every frame.
                gemCount = Mathf.FloorToInt(_spawnedGems.Count * value);
                for (int i = 0; i < _spawnedGems.Count; i++)
                {
                    var ui = _spawnedGems[i];
                    if (ui.gameObject != null && ui.GemImage.enabled && gemCount > i && !ui.IsPlaying())
                    {
                        ui.DoJumpFx(CartGems[0].transform, 1);
                    }
                }
            }

            _currentPos = value;
        }

        /// <summary>
        /// Rebuilds the page from the save. With the product purchased and a run active, the tween
        /// fills the cart. With it purchased and no run, a new run is started. Without the
        /// purchase, an active run still fills the cart, otherwise the cart stays empty.
        /// </summary>
        protected override void MenuUpdate()
        {
            // Treasure data is reloaded here because SetTreasureUI, called every frame from
            // Update, reads it.
            _treasureSaveData = GemMineTreasureSaveData.Load();

            _timeInfo = new TimeInfo(_gemMineSaveData.Time, MenuData.GetMenuTab<GemMineTab>().MaxHours);
            GemMineSaveData.Save(_gemMineSaveData);
            if (CollectGemsButton != null)
            {
                // The two conditions are exact opposites, so exactly one of the collect and buy
                // buttons is shown.
                CollectGemsButton.gameObject.SetActive(_product.IsPurchased || _gemMineSaveData.Active);
            }
            if (BuyButton != null)
            {
                BuyButton.gameObject.SetActive(!_product.IsPurchased && !_gemMineSaveData.Active);
            }

            _gemMineTab = MenuData.GetMenuTab<GemMineTab>();
            MaxGems = _gemMineTab.GemAmount;
            MaxHours = _gemMineTab.MaxHours;
            _currentPos = 0;
            if (_product.IsPurchased)
            {
                if (_gemMineSaveData.Active)
                {
                    SetCartPosition(0);
                    _gemMineSaveData.GenerateGems(GemsPrefabs.Length, MaxGems, false);
                    SpawnGems(_gemMineSaveData.Gems);
                    _timeInfo.CheatMinutes = CheatTime;
                    _timeInfo.UpdateTime();
                    // Animates the fill from 0 up to the elapsed fraction over five seconds after
                    // a 0.3-second delay. SetUpdate(true) makes DOTween ignore Time.timeScale, so
                    // a paused game still animates.
                    _cartTween = DOVirtual.Float(0, (float)_timeInfo.NormalizedTimeInvert, 5, SetCartPosition).SetDelay(0.3f).SetUpdate(true);
                }
                else
                {
                    // A new run: gems are generated with the third argument true, only here. The
                    // mine is activated for MaxHours, and MenuUpdate calls itself so the new run
                    // goes through the display path above.
                    _gemMineSaveData.GenerateGems(GemsPrefabs.Length, MaxGems, true);
                    _gemMineSaveData.SetActive(MaxHours);
                    MenuUpdate();
                }
            }
            else
            {
                // Without the purchase the gems are still generated and shown. The cart only fills
                // if a run is already active.
                _gemMineSaveData.GenerateGems(GemsPrefabs.Length, MaxGems, false);
                SpawnGems(_gemMineSaveData.Gems);
                if (_gemMineSaveData.Active == true)
                {
                    _timeInfo.CheatMinutes = CheatTime;
                    _timeInfo.UpdateTime();
                    _cartTween = DOVirtual.Float(0, (float)_timeInfo.NormalizedTimeInvert, 5, SetCartPosition).SetDelay(0.3f).SetUpdate(true);
                }
                else
                {
                    SetCartPosition(0);
                }
            }

            // The comparison is strict, so with UnlockLvl 1 treasures first appear at menu level
            // 2.
            SetTreasureUIActive(MenuData.GetLevel() > UnlockLvl);
        }

        /// <summary>
        /// Counts the first floor(Gems.Length × value) gems and sums their prefab Value. With 5
        /// gems and value 0.5, only gems 0 and 1 count.
        /// </summary>
        protected int CalcGemAmount(float value)
        {
            int gemIndexLenght = Mathf.FloorToInt(_gemMineSaveData.Gems.Length * value);
            int amount = 0;
            for (int i = 0; i < gemIndexLenght; i++)
            {
                amount += GemsPrefabs[_gemMineSaveData.Gems[i]].Value;
            }
            return amount;
        }

        protected virtual void Update()
        {
            SetUIInformation();
        }

        /// <summary>
        /// Runs every frame through Update, recalculating the remaining time, gem count and all
        /// labels from the clock.
        /// </summary>
        protected virtual void SetUIInformation()
        {
            if (_gemMineSaveData.Active)
            {
                _timeInfo.CheatMinutes = CheatTime;
                _timeInfo.UpdateTime();
                // Only drives the cart directly when no tween is running, so the intro animation
                // from MenuUpdate is not overwritten.
                if ((_cartTween != null && _cartTween.IsPlaying() == false) || _cartTween == null)
                {
                    SetCartPosition((float)_timeInfo.NormalizedTimeInvert);
                }

                // The gem count comes from the cart's shown position, not straight from the clock.
                // During the intro tween the label counts up with the cart.
                int gemAmount = CalcGemAmount(_currentPos);
                if (InCardText != null)
                {
                    if (gemAmount == 0)
                    {
                        InCardText.text = "<Color=#B40000FF>" + gemAmount + "/" + MaxGems + "</Color>";
                    }
                    else
                    {
                        InCardText.text = "<Color=Green>" + gemAmount + "/" + MaxGems + "</Color>";
                    }
                }
                if (RemainingTimeText != null)
                {
                    RemainingTimeText.text = DrawTime(_timeInfo.TimeSpan);
                }
                if (NextGemTimeText != null)
                {
                    if (_timeInfo.NormalizedTime <= 0)
                    {
                        NextGemTimeText.text = "<Color=#B40000FF>00:00:00</Color>";
                    }
                    else
                    {
                        // Index of the next gem to arrive, one past those already earned. With
                        // MaxGems 5 and an elapsed fraction of 0.5, floor(2.5) + 1 = 3.
                        double nextGemIndex = (Math.Floor(_timeInfo.NormalizedTimeInvert * MaxGems) + 1);
                        // Time until that gem equals its arrival time minus time already elapsed.
                        // With MaxHours 24, 12 hours left and gem 3: 12 − 24 + 24 ÷ 5 × 3 = 2.4
                        // hours.
                        TimeSpan nextGemTimeSpan = _timeInfo.TimeSpan - TimeSpan.FromHours(MaxHours) + TimeSpan.FromHours((double)MaxHours / MaxGems * nextGemIndex);

                        NextGemTimeText.text = DrawTime(nextGemTimeSpan);
                    }
                }
                if (CollectGemsButton != null)
                {
                    // Collecting is only possible once at least one gem has been earned.
                    CollectGemsButton.Interactable = gemAmount > 0;
                }
                if (GemMineCurrentState != null)
                {
                    if (_timeInfo.NormalizedTime <= 0)
                    {
                        GemMineCurrentState.text = "<Color=#B40000FF>" + _inActiveStateLocalization + "</Color>";
                    }
                    else
                    {
                        GemMineCurrentState.text = "<Color=Green>" + _activeStateLocalization + "</Color>";
                    }
                }
            }
            else
            {
                if (InCardText != null)
                {
                    InCardText.text = "<Color=#B40000FF>0/" + MaxGems + "</Color>";
                }
                if (RemainingTimeText != null)
                {
                    RemainingTimeText.text = "--:--:--";
                }
                if (NextGemTimeText != null)
                {
                    NextGemTimeText.text = "--:--:--";
                }
                if (GemMineCurrentState != null)
                {
                    GemMineCurrentState.text = "<Color=#B40000FF>" + _inActiveStateLocalization + "</Color>";
                }
            }
            if (MenuData.GetLevel() > UnlockLvl)
                SetTreasureUI();
        }

        /// <summary>
        /// Shows or hides the whole treasure area, including every slot button created in
        /// SpawnTreasureButtons.
        /// </summary>
        protected void SetTreasureUIActive(bool value)
        {
            if (TreasuryUI != null)
                TreasuryUI.SetActive(value);

            if (NextTreasureText != null)
                NextTreasureText.gameObject.SetActive(value);
            for (int i = 0; i < _treasureButtons.Length; i++)
            {
                _treasureButtons[i].gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// Advances the chest timer and shows either the countdown to the next chest or the full
        /// label. Then it sets each slot: stored chests are full, and with the product purchased
        /// the next slot shows its progress.
        /// </summary>
        protected void SetTreasureUI()
        {
            bool purchased = _product != null && _product.IsPurchased;
            if (purchased)
            {
                _treasureSaveData.UpdateTime(MaxDays, MaxTreasures);
                _treasureSaveData.CheatTime = CheatTime;

                if (NextTreasureText != null)
                {
                    if (_treasureSaveData.Amount < MaxTreasures)
                    {
                        NextTreasureText.text = DrawTime(_treasureSaveData.RemainingTime);
                    }
                    else
                    {
                        NextTreasureText.text = "<Color=#B40000FF> " + _fullLocalization + " </Color>";
                    }
                }
            }
            else if (NextTreasureText != null)
                NextTreasureText.text = "<Color=#B40000FF> - </Color>";

            // Counts pulses so chests not yet pulsed play staggered by 0.3 seconds each: the first
            // at delay 0 and the next at 0.3.
            int pulseUsed = -1;

            for (int i = 0; i < _treasureButtons.Length; i++)
            {
                // With Amount 2 and five buttons, buttons 0 and 1 are full and pulse. Button 2
                // shows the progress toward the next chest, and buttons 3 and 4 are empty.
                if (_treasureSaveData.Amount == i && purchased)
                {
                    _treasureButtons[i].SetActive(false);
                    _treasureButtons[i].SetTime(_treasureSaveData.NormalizedTime);
                }
                else if (_treasureSaveData.Amount > i)
                {
                    if (!_treasureButtons[i].Pulsed)
                    {
                        pulseUsed++;
                    }
                    _treasureButtons[i].SetActive(true);
                    _treasureButtons[i].SetTime(1.0f);
                    _treasureButtons[i].DoPulse(pulseUsed * 0.3f);
                }
                else
                {
                    _treasureButtons[i].SetActive(false);
                    _treasureButtons[i].SetTime(0);
                }
            }
        }

        /// <summary>
        /// One day or more shows only the day count, singular for exactly one day (so 1 day 5 hours
        /// reads as one day). Zero or negative time shows zeros. Anything else is shown as
        /// HH:MM:SS.
        /// </summary>
        protected virtual string DrawTime(TimeSpan time)
        {
            if (time.Days > 1)
            {
                return $"<Color=Green>{time.Days} {_daysLocalization}</Color>";
            }
            else if (time.Days > 0)
            {
                return $"<Color=Green>{time.Days} {_dayLocalization}</Color>";
            }
            else if (time.Ticks <= 0)
            {
                return $"<Color=#B40000FF>00:00:00</Color>";
            }
            return $"<Color=Green>{string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds)}</Color>";
        }

        /// <summary>
        /// Refreshes the clock first so the payout counts every gem earned up to now, not the value
        /// from the last frame.
        /// </summary>
        protected virtual void OnClickCollectGems()
        {
            _timeInfo.UpdateTime();
            Account.Instance.IapCurrencyProperty.AddCurrency(CalcGemAmount((float)_timeInfo.NormalizedTimeInvert), StartPoint.position);
            // Ending the run before MenuUpdate means that with the product purchased, MenuUpdate
            // takes the new-run branch and restarts the mine at once.
            _gemMineSaveData.Active = false;

            MenuUpdate();
        }

        protected virtual void OnClickBuy()
        {
            IAPManager.Instance.BuyProduct(ProductId);
        }


        protected virtual void SpawnTreasureButtons()
        {
            _treasureButtons = new GemMineTreasureButton[MaxTreasures];
            for (int i = 0; i < MaxTreasures; i++)
            {
                var go = Instantiate(TreasureButtonPrefab.gameObject, SpawnParent);
                _treasureButtons[i] = go.GetComponent<GemMineTreasureButton>();
                // Copies the loop variable so each click handler keeps its own slot index.
                int index = i;
                _treasureButtons[i].OnClick += () => OnTreasureButtonsClick(index);
            }
        }

        /// <summary>
        /// Clicks on slots that are not full do nothing.
        /// </summary>
        protected virtual void OnTreasureButtonsClick(int index)
        {
            if (_treasureButtons[index].IsActive)
                OpenTreature();
        }

        /// <summary>
        /// Spends and saves the chest before loading anything, so a chest is not left unspent if
        /// the scene change is interrupted. The chest and its rewards are picked now and kept in
        /// fields for the callback after loading.
        /// </summary>
        protected void OpenTreature()
        {
            _treasureSaveData.Amount--;

            _treasureSaveData.Save();

            curInfo = TreasuryItemsData.GetNewFixed(2, false);

            curRewards = TreasuryItemsData.OpenTreasure(curInfo);

            // The listener is added just before loading. OnTreasureSceneLoadingFinish removes it
            // again, so it runs once per opened chest.
            TreasureSceneLoaderUI.Instance.LoadingFinish.AddListener(OnTreasureSceneLoadingFinish);

            TreasureSceneLoaderUI.Instance.LoadScene();
        }

        protected void OnTreasureSceneLoadingFinish()
        {
            MenuManager.Instance.OpenMenu("OpenTreasureAnimation", inStack: false);
            TreasureSceneLoaderUI.Instance.LoadingFinish.RemoveListener(OnTreasureSceneLoadingFinish);

            OpenTreasureAnimation.PlayTreasureAnim(curInfo, curRewards, TreasuryItemsData);
        }
    }

    /// <summary>
    /// Turns a saved end time in ticks into remaining time and a 0–1 fraction of a run lasting
    /// MaxHours. The values only change when UpdateTime is called.
    /// </summary>
    public class TimeInfo
    {
        public TimeInfo(long savedTime, double maxHours)
        {
            this.MaxHours = maxHours;
            this.SavedTime = savedTime;
        }

        public long RemainingTime { get; protected set; }

        public double NormalizedTime { get; protected set; }

        /// <summary>
        /// The elapsed fraction: 0 when the run has just started, 1 when it has ended.
        /// </summary>
        public double NormalizedTimeInvert { get { return -NormalizedTime + 1.0; } }

        public TimeSpan TimeSpan { get { return new TimeSpan(RemainingTime); } }

        public long SavedTime { get; protected set; }

        public double CheatMinutes = 0;

        public double MaxHours = 0;

        /// <summary>
        /// Remaining time is clamped at zero once the end time has passed. CheatMinutes moves the
        /// clock forward. With MaxHours 24 and 6 hours left, NormalizedTime is 0.25 and
        /// NormalizedTimeInvert is 0.75.
        /// </summary>
        public void UpdateTime()
        {
            RemainingTime = Math.Max(SavedTime - ProtectedTime.GetUTCTime().AddMinutes(CheatMinutes).Ticks, 0);
            NormalizedTime = (double)RemainingTime / TimeSpan.FromHours(MaxHours).Ticks;
        }
    }
}
