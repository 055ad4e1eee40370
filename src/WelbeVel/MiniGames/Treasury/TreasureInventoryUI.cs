/*
 * Drives a chest inventory screen made of three parts: a carousel of pooled 3D chest models
 * circling RotationPivot, a row of slot icons, and action buttons whose visibility follows the
 * selected chest's unlock state. _currentIndex picks an entry of Data.TreasureSaveData and wraps
 * over MaxTreasureItems(), so positions past the saved chests show as empty. Next, previous and
 * slot clicks step _currentIndex and run a DOTween that brings a fourth model in on one side while
 * the model on the other side fades out and returns to the pool. Selection changes call OnChanged,
 * which derives a TreasureState and assigns it through the _treasureState setter so that
 * OnTreasureStateChanged swaps the buttons. The open, time-reduction and instant-unlock paths
 * change the selected entry and call OnChanged again, and Update redraws the running countdowns
 * every frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;
using DG.Tweening;
using WelbeVel.Analytics;
using WelbeVel.Notification;
using WelbeVel.TimeTools;
using WelbeVel.UI;
using WelbeVel.IAP;

namespace WelbeVel.MiniGames.Treasury
{
    public class TreasureInventoryUI : BaseTreasureUI
    {
        [Header("Treasure select")]
        public UIButton NextButton;
        public UIButton PreviewButton;
        public UIButton UnlockButton;
        public UIButton OpenButton;
        /// <summary>
        /// Its label shows the gem price, which is one gem for each started two hours of wait.
        /// </summary>
        public UIButton InstantUnlockButton;
        public UIButton AdButton;
        public UIButton UnlockInProgressButton;
        /// <summary>
        /// Shown only in the Unlocking state. UpdateUnlockButton rewrites its label every frame as
        /// HH:MM:SS.
        /// </summary>
        public UIButton TimerButton;
        /// <summary>
        /// Plays a reward video that takes one hour off the running timer. It is shown only while
        /// Unlocking, and only for chests whose UnlockType is Gems.
        /// </summary>
        public UIButton ReduceTime;
        /// <summary>
        /// Shown only in state None, which is when the selected position holds no saved chest.
        /// </summary>
        public UIButton BuyChests;
        public Text CurrentItemNameText;
        /// <summary>
        /// Shows the one-based position over MaxTreasureItems(), for example "2/5".
        /// </summary>
        public Text CurrentIndexText;

        [Header("Treasure Info")]
        public Text ItemNameInfoText;
        public Text TreasureContainsText;
        public Image TreasureIconImage;

        [Header("Treasury 3D Item")]
        public Transform TreasuryParent;

        [Header("Rotation fx")]
        public bool debugRotation;
        /// <summary>
        /// Centre of the ring. Each model sits PositionOffset units from it along a yaw of
        /// SpinRotation.y plus a multiple of 90 degrees.
        /// </summary>
        public Transform RotationPivot;
        /// <summary>
        /// Base orientation of the ring. The model lying along the opposite of its forward axis is
        /// the one enlarged.
        /// </summary>
        public Vector3 SpinRotation;
        /// <summary>
        /// Fixed rotation given to every model, so the models keep facing the same way wherever
        /// they sit on the ring.
        /// </summary>
        public Vector3 TreasuryRotation;
        public Ease RotationEase;

        protected float _currentRotation;
        /// <summary>
        /// The single carousel tween. Each navigation handler ignores input while it is playing, so
        /// the list edits of two spins never interleave.
        /// </summary>
        protected Tween _rotationTween;

        [Header("Sprites")]
        public Sprite EmptyTreasureSprite;

        [Header("Open Treasure UI")]
        public TreasureSceneLoaderUI TreasureSceneLoader;


        [System.Serializable]
        protected class TreasuresPool
        {
            public int Index;
            public GameObject Obj;
            public TreasureFX TreasureFX;
        }

        /// <summary>
        /// Base uniform scale. SpawnTreasures and RotateTreasures enlarge the model at the ring's
        /// front up to about 1.59 times this value.
        /// </summary>
        public float Scale = 1.0f;

        /// <summary>
        /// Every instance created so far, whether active or not. Inactive entries are reused, and
        /// this class never destroys them.
        /// </summary>
        protected List<TreasuresPool> _treasureChestPool = new List<TreasuresPool>();
        /// <summary>
        /// Models in carousel order: index 0 shows the entry after the current one, index 1 the
        /// current one, and the last index the entry before it. The list holds 3 models at rest and
        /// 4 while a step animates.
        /// </summary>
        protected List<TreasuresPool> _currentTreasures = new List<TreasuresPool>();

        /// <summary>
        /// Radius of the ring around RotationPivot.
        /// </summary>
        public float PositionOffset = 6;
		/// <summary>
		/// Used as the tween duration in seconds, so a larger value spins more slowly. A multi-step
		/// ShowTreasure spin takes this same duration in total.
		/// </summary>
		public float RotationSpeed = 1.0f;

        [TermsPopup]
        [Header("Localization")]
        public string EmptySlotLocalization = "TreasureChest/Empty slot";
        [TermsPopup]
        public string ReduceTimeLocalization = "TreasureChest/Hour";
        protected string _emptySlotLocalized;
        protected string _reduceTimeLocalized;
        /// <summary>
        /// Index into the save list, wrapped over MaxTreasureItems(). It can point past the last
        /// saved entry, which means an empty position. OnDisable resets it to 0.
        /// </summary>
        protected int _currentIndex = 0;
        /// <summary>
        /// Returns null for an empty position; every caller here treats null as "no chest".
        /// </summary>
        public TreasuryItemsData.TreasureInfo CurrentTreasureInfo
        {
            get
            {
                if (_currentIndex < Data.TreasureSaveData.Count)
                {
                    return Data.TreasureSaveData[_currentIndex];
                }

                return null;
            }
        }

        /// <summary>
        /// Backing field for _treasureState. OnUnlockIAPCurrencyClick reads it directly.
        /// </summary>
        TreasureState _ts;
        /// <summary>
        /// The setter always calls OnTreasureStateChanged, even when the value does not change, so
        /// each OnChanged refreshes the buttons and the price text.
        /// </summary>
        protected TreasureState _treasureState {
            get
            {
                return _ts;
            }
            set
            {
                var _prevState = _ts;
                _ts = value;
                OnTreasureStateChanged(_ts, _prevState);
            }
        }

        /// <summary>
        /// Instantiates the mesh for one chest type under TreasuryParent, inactive and at base
        /// Scale, and registers it in the pool. The caller activates it.
        /// </summary>
        protected virtual TreasuresPool CreateTreasuresPool(int treasuresTypeIndex)
        {
            TreasuresPool treasuresPool = new TreasuresPool();
            treasuresPool.Index = treasuresTypeIndex;

            treasuresPool.Obj = Instantiate(Data.TreasureChest[treasuresTypeIndex].MeshPrefab.gameObject, TreasuryParent);
            treasuresPool.Obj.SetActive(false);
            treasuresPool.Obj.transform.localScale = Vector3.one * Scale;

            treasuresPool.TreasureFX = treasuresPool.Obj.GetComponent<TreasureFX>();
            treasuresPool.TreasureFX.DisableAnimtions(false);

            _treasureChestPool.Add(treasuresPool);

            return treasuresPool;
        }

        /// <summary>
        /// A type index of -1 marks an empty position. It borrows the type-0 mesh and asks
        /// TreasureFX for the empty effect. An instance counts as free when it is inactive, so
        /// releasing a model is just SetActive(false).
        /// </summary>
        protected virtual TreasuresPool GetTreasureItem(int treasuresTypeIndex)
        {
            bool emptyAnim = false;
            if (treasuresTypeIndex == -1)
            {
                treasuresTypeIndex = 0;
                emptyAnim = true;
            }

            TreasuresPool treasuresPool = _treasureChestPool.Find(a => a.Index == treasuresTypeIndex && a.Obj.activeSelf == false);
            if (treasuresPool == null)
            {
                treasuresPool = CreateTreasuresPool(treasuresTypeIndex);
            }

            treasuresPool.Obj.SetActive(true);
            treasuresPool.TreasureFX.EmptyFx(emptyAnim);
            return treasuresPool;
        }

        protected override void Awake()
        {
            // Only buttons that are assigned get a listener. UnlockInProgressButton, TimerButton
            // and BuyChests get none here.
            base.Awake();

            if (NextButton != null)
            {
                NextButton.onClick.AddListener(OnNextClick);
            }

            if (PreviewButton != null)
            {
                PreviewButton.onClick.AddListener(OnPreviewClick);
            }

            if (UnlockButton != null)
            {
                UnlockButton.onClick.AddListener(OnUnlockClick);
            }

            if (OpenButton != null)
            {
                OpenButton.onClick.AddListener(OnOpenClick);
            }

            if(ReduceTime !=null)
            {
                ReduceTime.onClick.AddListener(ReduceTimeClick);
            }

            if (InstantUnlockButton != null)
            {
                InstantUnlockButton.onClick.AddListener(OnUnlockIAPCurrencyClick);
            }

            if (AdButton != null)
            {
                AdButton.onClick.AddListener(OnUnlockAdClick);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // OnChanged runs first so the state and texts are set before the models appear.
            OnChanged();
            // The non-refresh layout is built around index 0. This matches, because OnDisable
            // resets _currentIndex to 0.
            SpawnTreasures();
            TreasuryParent.gameObject.SetActive(true);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            _currentIndex = 0;
            TreasuryParent.gameObject.SetActive(false);
        }

        protected override void SetLocalizationText()
        {
            _emptySlotLocalized = ScriptLocalization.Get(EmptySlotLocalization);
            _reduceTimeLocalized = ScriptLocalization.Get(ReduceTimeLocalization);
            if (ReduceTime != null)
            {
                // Label is "-1 " followed by the localized hour term.
                ReduceTime.Text.text = "-1 " + _reduceTimeLocalized;
            }
            SetTreasureInfoText();
           base.SetLocalizationText();
        }

        /// <summary>
        /// Releases the current models, then places three new ones at ring yaws of 90, 180 and 270
        /// degrees on top of SpinRotation.y. Without refresh, the saved indices are 1, 0 and Max-1.
        /// With refresh, they are _currentIndex+1, _currentIndex and _currentIndex-1, wrapped.
        /// </summary>
        protected virtual void SpawnTreasures(bool refresh = false)
        {
            foreach (TreasuresPool pool in _currentTreasures)
            {
                if (pool.Obj != null)
                {
                    pool.Obj.SetActive(false);
                }
            }

            _currentTreasures.Clear();

            for (int i = 0; i < 3; i++)
            {
                // Example: with refresh, Max 5 and _currentIndex 4, the loop yields Repeat(5,5)=0,
                // then 4, then 3.
                int index = refresh ? (int)Mathf.Repeat((_currentIndex + 1) - i, MaxTreasureItems()) : (int)Mathf.Repeat((-i + 1), MaxTreasureItems());
                int treasureIndex = GetTreasureItemsIndex(index);

                Quaternion rotation = Quaternion.Euler(new Vector3(SpinRotation.x, SpinRotation.y + 90 + (90 * i), SpinRotation.z));

                TreasuresPool pool = GetTreasureItem(treasureIndex);
                pool.Obj.transform.position = RotationPivot.position + (rotation * Vector3.forward * PositionOffset);
                pool.Obj.transform.localRotation = Quaternion.Euler(TreasuryRotation);

                // Worked example with SpinRotation zero. For i=1 (yaw 180), rotation*back equals
                // forward, so the dot is 1, 1*0.9=0.9, and 0.9^5 is about 0.59, giving a scale of
                // 1.59*Scale. At yaw 90 or 270 the dot is 0, so the scale stays at Scale.
                float currentScale = Mathf.Pow(Mathf.Clamp01(Vector3.Dot(Quaternion.Euler(SpinRotation) * Vector3.forward, rotation * Vector3.back)) * 0.9f, 5);
                pool.Obj.transform.localScale = Vector3.one * Scale * (1 + currentScale);


                _currentTreasures.Add(pool);
            }
        }

        protected void Update()
        {
            // Nothing is drawn until Data is assigned.
            if (Data == null)
            {
                return;
            }

            UpdateUnlockButton();

            UpdateSlotTimers();
        }

        /// <summary>
        /// Puts the current models at ring yaws 0, 90, 180 and so on, without the extra 90 that
        /// SpawnTreasures adds and without rescaling.
        /// </summary>
        protected void DebugRotation()
        {
            for (int i = 0; i < _currentTreasures.Count; i++)
            {
                TreasuresPool pool = _currentTreasures[i];
                Quaternion rotation = Quaternion.Euler(new Vector3(SpinRotation.x, SpinRotation.y + (90 * i), SpinRotation.z));

                pool.Obj.transform.position = RotationPivot.position + (rotation * Vector3.forward * PositionOffset);
                pool.Obj.transform.rotation = Quaternion.Euler(TreasuryRotation);
            }
        }

        /// <summary>
        /// While unlocking, RemainingTime is an absolute UTC end time in ticks. The difference from
        /// now is clamped at zero, so the timer stops at 00:00:00.
        /// </summary>
        protected virtual void UpdateUnlockButton()
        {
            TreasuryItemsData.TreasureInfo currentInfo = CurrentTreasureInfo;
            if (currentInfo != null)
            {
                TreasureChest chest = Data.TreasureChest[currentInfo.TreasureChestIndex];

                if (_treasureState == TreasureState.Unlocking)
                {
                    TimeSpan time = new TimeSpan(Math.Max(currentInfo.RemainingTime - ProtectedTime.GetUTCTime().Ticks, 0));
                    TimerButton.Text.text = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);

                    double totalSeconds = TimeSpan.FromTicks(time.Ticks).TotalSeconds;
                    // Price is ceil(remaining seconds / 7200). For example, 3 hours is
                    // 10800/7200=1.5, which rounds up to 2 gems.
                    InstantUnlockButton.Text.text = Mathf.CeilToInt((float)(TimeSpan.FromTicks(time.Ticks).TotalSeconds / (2 * 60 * 60))).ToString();
				}
            }
        }

        /// <summary>
        /// Slot i shows save entry _slotOnlyTreasureIndex[i]. Slots past that list are left as they
        /// are, and entries whose RemainingTime is -1 (no running timer) keep their text.
        /// </summary>
        protected virtual void UpdateSlotTimers()
        {
            for (int i = 0; i < SlotItems.Length; i++)
            {
                TreasurySlotItem slot = SlotItems[i];

				if (i < _slotOnlyTreasureIndex.Count)
				{
					int index = _slotOnlyTreasureIndex[i];
					TreasuryItemsData.TreasureInfo info = Data.TreasureSaveData[index];

					if (info != null && info.RemainingTime >= 0)
					{
						slot.SetBottomText(info);
					}
				}
			}
		}

        /// <summary>
        /// Chooses how slots map to the save list, then fills the icon, bottom text and selection
        /// for each slot. Slots with no entry are hidden.
        /// </summary>
        protected virtual void UpdateTreasurySlots()
        {
			// True when some saved entries are not slot-only. In that case slot i maps straight to
			// save index i instead of going through _slotOnlyTreasureIndex.
			bool hasNonSlotTreasures = _slotOnlyTreasureIndex.Count < Data.TreasureSaveData.Count;
			TreasuryItemsData.TreasureInfo info = null;
            for (int i = 0; i < SlotItems.Length; i++)
            {
                TreasurySlotItem slot = SlotItems[i];

				if (hasNonSlotTreasures)
                {
					if (i < Data.TreasureSaveData.Count)
					{
						info = Data.TreasureSaveData[i]; 
						slot.SetSelected(_currentIndex == i);

						Debug.Log("Something went wrong with fetching treasures");
					}
				}
                else
                {
					if (i < _slotOnlyTreasureIndex.Count)
					{
						int index = _slotOnlyTreasureIndex[i];
						info = Data.TreasureSaveData[index];
						slot.SetSelected(_currentIndex == index);
					}
                    else
                    {
                        // Disabled in advance; the shared block below hides it again because info
                        // is still null.
                        slot.SetState(false);

                        if (i < Data.TreasureSaveData.Count)
                        {
							slot.SetSelected(Data.TreasureSaveData[i].SlotOnly && _currentIndex == i);
						}
						else
							slot.SetSelected(false);
					}
				}

                if (info != null)
                {	
					TreasureChest chest = Data.GetTreasureChest(info);
					slot.SetIcon(chest.Icon);
					slot.SetBottomText(info);
					slot.SetState(true);	
                }
                else
                {
					slot.SetState(false);
				}

				// Cleared so that a slot with no entry does not reuse the previous slot's info.
				info = null;
			}
        }

        /// <summary>
        /// value runs from 0 to 1 over one step. When moving forward, the ring offset grows from 0
        /// to 90 degrees. Model 0 (newly inserted) fades in as value^10, and model 3 fades out as
        /// (1-value)^5. When moving backward, the offset runs from 90 to 0, model 0 fades out and
        /// model 3 fades in. At value 0, the three old models sit exactly where SpawnTreasures put
        /// them.
        /// </summary>
        protected virtual void RotateTreasures(float value, int direction)
        {
            float inverseValue = 1 + -value;
            float angleOffset = direction < 0 ? Mathf.Lerp(90, 0, value) : Mathf.Lerp(0, 90, value);

            for (int i = 0; i < _currentTreasures.Count; i++)
            {
                TreasuresPool pool = _currentTreasures[i];

                Quaternion rotation = Quaternion.Euler(new Vector3(SpinRotation.x, angleOffset + SpinRotation.y + (90 * i), SpinRotation.z));

                pool.Obj.transform.position = RotationPivot.position + (rotation * Vector3.forward * PositionOffset);

                pool.Obj.transform.localRotation = Quaternion.Euler(TreasuryRotation);


                // Only the two end models fade; the three others stay fully opaque.
                if (i == 0)
                {
                    pool.TreasureFX.SetAlpha(direction < 0 ? Mathf.Pow(inverseValue, 5) : Mathf.Pow(value, 10));
                }
                else if (i == 3)
                {
                    pool.TreasureFX.SetAlpha(direction > 0 ? Mathf.Pow(inverseValue, 5) : Mathf.Pow(value, 10));
                }
                else
                {
                    pool.TreasureFX.SetAlpha(1.0f);
                }

                float currentScale = Mathf.Pow(Mathf.Clamp01(Vector3.Dot(Quaternion.Euler(SpinRotation) * Vector3.forward, rotation * Vector3.back)) * 0.9f, 5);
                pool.Obj.transform.localScale = Vector3.one * Scale * (1 + currentScale);
            }
        }

        /// <summary>
        /// Releases the model that has just faded out: index 3 after a forward step, index 0 after
        /// a backward step. Each call expects four models in the list.
        /// </summary>
        protected virtual void RotateComplete(int direction)
        {
            if (direction < 0)
            {
                _currentTreasures[0].Obj.SetActive(false);
                _currentTreasures.RemoveAt(0);
            }
            else
            {
                _currentTreasures[3].Obj.SetActive(false);
                _currentTreasures.RemoveAt(3);
            }
        }

        protected int MaxTreasureItems()
        {
            // Carousel length. Example: with 2 saved chests and MaxSlots 4, it is 4, so positions
            // 2 and 3 show as empty. With 6 saved chests, it is 6.
            return Data.TreasureSaveData.Count > 3 ? Data.TreasureSaveData.Count : Data.MaxSlots;
        }

        protected int GetTreasureItemsIndex(int index)
        {
            // Maps any index, negative included, to the chest type at that position, or to -1 for
            // an empty position. Example: with Max 4 and 2 saved entries, -1 wraps to 3, which
            // returns -1.
            index = (int)Mathf.Repeat(index, MaxTreasureItems());

            return index < Data.TreasureSaveData.Count ? Data.TreasureSaveData[index].TreasureChestIndex : -1;
        }

        protected override void ShowTreasure(int index)
        {
			// index is a slot number. It is ignored when the slot has no slot-only entry, and is
			// then turned into a save-list index.
			if (index >= _slotOnlyTreasureIndex.Count)
				return;

			index = _slotOnlyTreasureIndex[index];

			if (index == _currentIndex || ((_rotationTween != null) && _rotationTween.IsPlaying()))
            {
                return;
            }


            int dir = 1;
            int spinCount = 0;
            int chosenSteps = 0;

            // Three candidate step counts. The smallest nonzero one whose wrapped landing equals
            // the target wins. Example with Max 5, current 0, target 4: direct is 4 (lands on 4);
            // wrapped is -1 (lands on 4) and wins; mirrored is 1 (lands on 1) and is rejected.
            int directSteps = index - _currentIndex;
            int wrappedSteps = index - _currentIndex - MaxTreasureItems();
            int mirroredSteps = MaxTreasureItems() - _currentIndex - index;

            int[] candidates = { directSteps, wrappedSteps, mirroredSteps };

            int currentLowest = int.MaxValue;

            foreach (var steps in candidates)
            {
                int absSteps = Math.Abs(steps);
                int landingIndex = (int)Mathf.Repeat(_currentIndex + steps, MaxTreasureItems());
                if (absSteps < currentLowest && absSteps != 0 && landingIndex == index)
                {
                    chosenSteps = steps;
                    currentLowest = absSteps;
                }
            }

            spinCount = Math.Abs(chosenSteps);
            dir = Math.Sign(chosenSteps);

            int count = 0;

            // Tweens from 0 to spinCount. The fractional part drives RotateTreasures within the
            // current step. Each time the value reaches the next whole number, the faded model is
            // released, _currentIndex moves one step, and a new end model is added, reusing the
            // same list edits as the next and previous handlers.
            _rotationTween = DOVirtual.Float(0, spinCount, RotationSpeed, (float time) =>
            {
                float rotationGoal = time % 1;

                // This first fires at time 0 (count goes from 0 to 1): only three models exist
                // then, so nothing is released and the index takes its first step.
                if (time >= count)
                {
                    count++;

                    if (_currentTreasures.Count > 3)
                    {
                        RotateComplete(dir);
                    }

                    // At the final whole number, count passes spinCount, so the index does not
                    // move again. A spare model is still added.
                    if (count <= spinCount)
                    {
                        _currentIndex = (int)Mathf.Repeat(_currentIndex + dir, MaxTreasureItems());
                    }

                    if (dir == -1)
                    {
                        _currentTreasures.Add(GetTreasureItem(GetTreasureItemsIndex(_currentIndex - 1)));
                    }
                    else
                    {
                        _currentTreasures.Insert(0, GetTreasureItem(GetTreasureItemsIndex(_currentIndex + 1)));
                    }

                    OnChanged();
                }

                RotateTreasures(rotationGoal, dir);
            }).OnComplete(() => {
                RotateComplete(dir * -1);
                CurrentTreasureFx(true);
            });

            CurrentTreasureFx(true);

            // The tween runs on unscaled time, so it keeps moving when Time.timeScale is 0.
            _rotationTween.SetUpdate(true);
            _rotationTween.SetEase(RotationEase);
        }

        /// <summary>
        /// Advances one position, inserts the model for the position after the new one at the
        /// front, and animates a forward step. OnComplete then drops model 3.
        /// </summary>
        protected virtual void OnNextClick()
        {
            if (_rotationTween != null && _rotationTween.IsPlaying())
            {
                return;
            }

            // Example: with Max 3 and _currentIndex 2, it wraps to 0, and the inserted model shows
            // position 1.
            _currentIndex = (int)Mathf.Repeat(_currentIndex + 1, MaxTreasureItems());

            int index = GetTreasureItemsIndex(_currentIndex + 1);
            _currentTreasures.Insert(0, GetTreasureItem(index));

            _rotationTween = DOVirtual.Float(0, 1, RotationSpeed, (float value) =>
            {
                RotateTreasures(value, 1);
            });

            _rotationTween.SetUpdate(true);
            _rotationTween.SetEase(RotationEase);

            _rotationTween.OnComplete(() =>
            {
                RotateComplete(1);
            });

            CurrentTreasureFx(true);
            OnChanged();
        }

        /// <summary>
        /// Mirror of OnNextClick: moves back one position, appends the model for the position
        /// before the new one, animates a backward step, and drops model 0 on completion.
        /// </summary>
        protected virtual void OnPreviewClick()
        {
            if (_rotationTween != null && _rotationTween.IsPlaying())
            {
                return;
            }

            _currentIndex = (int)Mathf.Repeat(_currentIndex - 1, MaxTreasureItems());

            int index = GetTreasureItemsIndex(_currentIndex - 1);
            _currentTreasures.Add(GetTreasureItem(index));

            _rotationTween = DOVirtual.Float(0, 1, RotationSpeed, (float value) =>
            {
                RotateTreasures(value, -1);
            });

            _rotationTween.SetUpdate(true);
            _rotationTween.SetEase(RotationEase);

            _rotationTween.OnComplete(() =>
            {
                RotateComplete(-1);
            });

            CurrentTreasureFx(true);
            OnChanged();
        }

        /// <summary>
        /// Only the true branch does anything; it refreshes the info panel for the current
        /// position.
        /// </summary>
        protected virtual void CurrentTreasureFx(bool active)
        {
            if (active)
            {
                SetTreasureInfoText();
            }
        }

        /// <summary>
        /// A null chest, as at an empty position, shows EmptyTreasureSprite, the localized
        /// empty-slot name and an empty contents text.
        /// </summary>
        protected virtual void SetTreasureInfoText()
        {
            TreasureChest chest = Data.GetTreasureChest(CurrentTreasureInfo);

            if (chest != null)
            {
                if (TreasureIconImage != null)
                {
                    TreasureIconImage.sprite = chest.Icon;
                }

                if (ItemNameInfoText != null)
                {
                    ItemNameInfoText.text = chest.ItemName;
                }

                if (TreasureContainsText != null)
                {
                    TreasureContainsText.text = GetTreasureContainsList(chest.SupportedTypes);
                }
            }
            else
            {
                if (TreasureIconImage != null)
                {
                    TreasureIconImage.sprite = EmptyTreasureSprite;
                }

                if (ItemNameInfoText != null)
                {
                    ItemNameInfoText.text = _emptySlotLocalized;
                }

                if (TreasureContainsText != null)
                {
                    TreasureContainsText.text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Refreshes the name and index texts, derives the state from the selected entry, and then
        /// redraws the slots.
        /// </summary>
        protected override void OnChanged()
        {
            base.OnChanged();

            TreasureChest curTreasureChest = Data.GetTreasureChest(CurrentTreasureInfo);
            if (CurrentItemNameText != null)
            {
                CurrentItemNameText.text = curTreasureChest != null ? curTreasureChest.ItemName : _emptySlotLocalized;
            }

            if (CurrentIndexText != null)
            {
                CurrentIndexText.text = (_currentIndex + 1) + "/" + MaxTreasureItems();
            }

            TreasuryItemsData.TreasureInfo currentInfo = CurrentTreasureInfo;

            Debug.Log("current treasure is null: " + (currentInfo == null));

            if (currentInfo != null)
            {
                Debug.Log("Current treasure chest index is: " + currentInfo.TreasureChestIndex);
				TreasureChest chest = Data.TreasureChest[currentInfo.TreasureChestIndex];

				// Slot-only and not yet unlocking: CanUnlock, or UnlockInProgress while another
				// entry's timer runs. Slot-only with an end time set: Unlocking. Anything else,
				// including an unlocked entry whose RemainingTime is -1: CanOpen.
				if (!currentInfo.Unlocking && currentInfo.SlotOnly)
                {
                    _treasureState = UnlockInProgress() ? TreasureState.UnlockInProgress : TreasureState.CanUnlock;
                }
                else if (currentInfo.RemainingTime > -1 && currentInfo.SlotOnly)
                {
                    _treasureState = TreasureState.Unlocking;
                }
                else
                {
                    _treasureState = TreasureState.CanOpen;
                }
            }
            else
            {
                _treasureState = TreasureState.None;
            }

            UpdateTreasurySlots();
        }

        /// <summary>
        /// First hides the buttons of the previous state, then shows those of the new one. The ad
        /// and gem buttons depend on the chest's UnlockType rather than on the state alone.
        /// </summary>
        protected virtual void OnTreasureStateChanged(TreasureState _ts, TreasureState _prevState)
        {
            //Deactivate on previous state
            switch (_prevState)
            {
                case TreasureState.None:
                    BuyChests.gameObject.SetActive(false);
                    break;
                case TreasureState.CanOpen:
                    OpenButton.gameObject.SetActive(false);
                    break;
                case TreasureState.CanUnlock:
                    UnlockButton.gameObject.SetActive(false);
                    break;
                case TreasureState.UnlockInProgress:
                    UnlockInProgressButton.gameObject.SetActive(false);
                    break;
                case TreasureState.Unlocking:
                    TimerButton.gameObject.SetActive(false);
                    ReduceTime.gameObject.SetActive(false);
                    break;
            }
            //Activate on state
            switch (_ts)
            {
                case TreasureState.None:
                    BuyChests.gameObject.SetActive(true);
                    break;
                case TreasureState.CanOpen:
                    OpenButton.gameObject.SetActive(true);
                    break;
                case TreasureState.CanUnlock:
                    UnlockButton.gameObject.SetActive(true);
                    break;
                case TreasureState.UnlockInProgress:
                    UnlockInProgressButton.gameObject.SetActive(true);
                    break;
                case TreasureState.Unlocking:
                    // ReduceTime is not shown here. Below, it is shown only for Gems chests.
                    TimerButton.gameObject.SetActive(true);
                    break;
            }

            TreasuryItemsData.TreasureInfo currentInfo = CurrentTreasureInfo;
            TreasureChest chest = Data.GetTreasureChest(CurrentTreasureInfo);

            if (chest != null)
            {
                // False only for an entry that is unlocking with its timer already finished. The
                // ad and gem buttons stay hidden for it.
                bool isTreasureInTimer = !currentInfo.Unlocking || currentInfo.RemainingTime > -1;

                AdButton.gameObject.SetActive(isTreasureInTimer && chest.UnlockType == UnlockType.Ad);
                InstantUnlockButton.gameObject.SetActive(isTreasureInTimer && chest.UnlockType == UnlockType.Gems);

                if (_ts == TreasureState.Unlocking)
                {
                    TimeSpan time = new TimeSpan(currentInfo.RemainingTime - ProtectedTime.GetUTCTime().Ticks);
                    // Same rate as UpdateUnlockButton: one gem per started 7200 seconds left.
                    InstantUnlockButton.Text.text = Mathf.CeilToInt((float)(TimeSpan.FromTicks(time.Ticks).TotalSeconds / (2 * 60 * 60))).ToString();
                    ReduceTime.gameObject.SetActive(chest.UnlockType == UnlockType.Gems);
                }
                else if (_ts != TreasureState.CanOpen)
                {
                    // Before the timer starts, the price uses the chest's full WaitTime at the
                    // same 7200 rate.
                    InstantUnlockButton.Text.text = Mathf.CeilToInt((float)chest.WaitTime / (2 * 60 * 60)).ToString();
                }
            }
            else
            {
                AdButton.gameObject.SetActive(false);
                InstantUnlockButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// True when any saved entry has a running timer. OnChanged uses it to block starting a
        /// second unlock.
        /// </summary>
        protected virtual bool UnlockInProgress()
        {
            int saveDataCount = Data.TreasureSaveData.Count;
            for (int i = 0; i < saveDataCount; i++)
            {
                TreasuryItemsData.TreasureInfo info = Data.TreasureSaveData[i];
                if (info.Unlocking && info.RemainingTime > -1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns on an empty position; otherwise it hands the selected entry to
        /// Data.UnlockTreasure.
        /// </summary>
        protected virtual void OnUnlockClick()
        {
            TreasuryItemsData.TreasureInfo info = CurrentTreasureInfo;
            if (info == null)
            {
                return;
            }
			TreasureChest chest = Data.TreasureChest[info.TreasureChestIndex];
			
			Data.UnlockTreasure(info, false);
        }

        /// <summary>
        /// Kept from OnOpenClick until the scene-loaded callback, which passes them to the open
        /// animation.
        /// </summary>
        private TreasuryItemsData.TreasureInfo curInfo;
        private List<TreasureItem> curRewards;
        protected virtual void OnOpenClick()
        {
            // Captured before OpenTreasure and OnChanged, so the animation receives this entry
            // whatever _currentIndex later resolves to.
            curInfo = CurrentTreasureInfo;
            curRewards = Data.OpenTreasure(_currentIndex);
            OnChanged();
            // Subscribed just before loading. OnTreasureSceneLoadingFinish unsubscribes, so each
            // open handles one finish event.
            TreasureSceneLoader.LoadingFinish.AddListener(OnTreasureSceneLoadingFinish);
            TreasureSceneLoader.LoadScene();

            // Analytics is sent only in a built player outside IAP test mode. Chest type 0 reports
            // Normal, 1 reports Epic, and any other index reports Legendary.
            if (!Application.isEditor && !IAPManager.Instance.TestMode)
            {
                string chestRarity = "";
                switch (curInfo.TreasureChestIndex)
                {
                    case 0:
                        chestRarity = "Normal";
                        break;
                    case 1:
                        chestRarity = "Epic";
                        break;
                    default:
                        chestRarity = "Legendary";
                        break;
                }
                AnalyticsManager.CreateEvent("TreasureChests", AnalyticsFacilitator.IAPLocation + ": Opened " + chestRarity);
            }
        }

        private void ReduceTimeClick()
        {
            // The hour is removed only from the reward-video completion callback.
            VideoAdHandler.Instance.ShowRewardVideo(OnReduceTime);
        }

        protected virtual void OnReduceTime()
        {
            // Example: an end time of now+90 minutes becomes now+30 minutes, and a new
            // notification is scheduled 30 minutes out.
            CurrentTreasureInfo.RemainingTime -= TimeSpan.FromHours(1).Ticks;
            // The old notification is cancelled because the end time has moved.
            PushNotification.RemoveLocalNotifications(CurrentTreasureInfo.PushNotificationId);
            // An end time at or before now is set to -1, the marker this class uses for a finished
            // timer.
            if (CurrentTreasureInfo.RemainingTime <= ProtectedTime.GetUTCTime().Ticks)
            {
                CurrentTreasureInfo.RemainingTime = -1;
            }
            else
            {
                long waitTickTime = CurrentTreasureInfo.RemainingTime - ProtectedTime.GetUTCTime().Ticks;
                if (waitTickTime >= 0)
                {
                    CurrentTreasureInfo.PushNotificationId = PushNotification.ScheduleLocalNotification("Chest opened. Claim Now!", TimeSpan.FromTicks(waitTickTime), IconType.TreasureIcon);
                }
            }
            Data.Save();
            OnChanged();

            if (!Application.isEditor && !IAPManager.Instance.TestMode)
            {
                string chestRarity = "";
                switch (CurrentTreasureInfo.TreasureChestIndex)
                {
                    case 0:
                        chestRarity = "Normal";
                        break;
                    case 1:
                        chestRarity = "Epic";
                        break;
                    default:
                        chestRarity = "Legendary";
                        break;
                }
                AnalyticsManager.CreateEvent("TreasureChests", AnalyticsFacilitator.IAPLocation + ": Reduce time for " + chestRarity);
            }
        }

        /// <summary>
        /// Opens the animation menu, plays it with the stored entry and rewards, then rebuilds the
        /// slots and the carousel.
        /// </summary>
        protected void OnTreasureSceneLoadingFinish()
        {
            MenuManager.Instance.OpenMenu("OpenTreasureAnimation", false, true);
            TreasureSceneLoader.LoadingFinish.RemoveListener(OnTreasureSceneLoadingFinish);
            OpenTreasureAnimation.PlayTreasureAnim(curInfo, curRewards, Data, null);
            UpdateTreasurySlots();
            // refresh=true lays out the models around the current _currentIndex instead of index
            // 0.
            SpawnTreasures(true);
        }

        protected virtual void OnUnlockAdClick()
        {
            // Unlocks only after the reward video completes, and logs the unlock as an ad unlock.
            VideoAdHandler.Instance.ShowRewardVideo(() => { UnlockTreasure(); });
        }

        /// <summary>
        /// Computes the gem price as the button shows it: from the time left while Unlocking,
        /// otherwise from the full WaitTime.
        /// </summary>
        protected virtual void OnUnlockIAPCurrencyClick()
        {
            TreasuryItemsData.TreasureInfo info = CurrentTreasureInfo;
            if (info != null)
			{
				TreasureChest chest = Data.TreasureChest[info.TreasureChestIndex];
				
				int price = 0;
				if (_ts == TreasureState.Unlocking)
				{
					price = Mathf.CeilToInt((float)(TimeSpan.FromTicks(new TimeSpan(info.RemainingTime - ProtectedTime.GetUTCTime().Ticks).Ticks).TotalSeconds / (2 * 60 * 60)));
				}
				else
				{
					price = Mathf.Max(Mathf.CeilToInt((float)chest.WaitTime / (2 * 60 * 60)), 0);
				}

				// The chest is unlocked only when PurchaseItem returns true.
				if (Account.Instance.IapCurrencyProperty.PurchaseItem(Mathf.CeilToInt((float)price), InstantUnlockButton.transform.position))
				{
					UnlockTreasure(false);
				}
			}
        }

        /// <summary>
        /// Marks the entry as unlocking with RemainingTime -1, which OnChanged reads as CanOpen. It
        /// also cancels the pending notification and saves.
        /// </summary>
        protected virtual void UnlockTreasure(bool ad = true)
        {
            TreasuryItemsData.TreasureInfo info = CurrentTreasureInfo;
            if (info != null)
            {
                info.Unlocking = true;
                info.RemainingTime = -1;
                PushNotification.RemoveLocalNotifications(info.PushNotificationId);
                OnChanged();
                Data.Save();

                if (!Application.isEditor && !IAPManager.Instance.TestMode)
                {
                    string chestRarity = "";
                    switch (info.TreasureChestIndex)
                    {
                        case 0:
                            chestRarity = "Normal";
                            break;
                        case 1:
                            chestRarity = "Epic";
                            break;
                        default:
                            chestRarity = "Legendary";
                            break;
                    }
                    // ad picks the analytics label: true gives "Ad", false gives "Gem".
                    string unlockedWith = ad ? "Ad" : "Gem";
                    AnalyticsManager.CreateEvent("TreasureChests", AnalyticsFacilitator.IAPLocation + ": " + unlockedWith + " Unlocked " + chestRarity + " in slots");
                }
            }
        }
    }
}
