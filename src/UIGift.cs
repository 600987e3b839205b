/*
 * Runs the level-complete reward panel: each time it opens it pays out a random coin reward,
 * advances a persistent chest-progress counter by a fixed step and animates the chest fill toward
 * it. When the counter reaches 100 the panel offers a rewarded video for the chest; otherwise it
 * may offer a video for ten times the coins. Awake caches child widgets and wires the buttons
 * once, and Init must be called on every opening. Whichever exit the player takes ends in the same
 * teardown: stop animation, rebuild the level, close the panel, and reset the counter if it is
 * full or empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;
using CommonWorkFlow;
using CommonWorkFlow.UIBase;
using UnityEngine;
using UnityEngine.UI;
using Vector3 = UnityEngine.Vector3;

    public class UIGift: BaseView
    {
        private Transform top;
        private Text levelTitle;
        private Text levelComplete;
        private GameObject giftBG;
        private Image gift;
        private Text giftPercentage;
        private Text gold;
        private Button nextLevel;
        private Text nextLevelText;
        private Transform lightAnimation;
        private Button adsX10Button;
        private Text _X10Text;

        private Button adsGetGiftButton;
        private Text _GetGiftText;

        private GameObject unlockBG;
        private Image battleImage;
        private Text unlockText;
        
        /// <summary>
        /// True while a full chest is on offer; while set, the next-level button forfeits the chest
        /// instead of advancing.
        /// </summary>
        private bool isGiftState;
        /// <summary>
        /// Chest progress added per completed level, in percent; set to 16 in Awake, so seven
        /// completions from zero reach 112 and open the chest.
        /// </summary>
        private int singlePercentage;
        
        /// <summary>
        /// Coins paid by the latest Init, kept so the x10 reward can add the remaining nine shares.
        /// </summary>
        private BigInteger earnMoney;

        /// <summary>
        /// Enables the light rotation in Update; cleared by each teardown path.
        /// </summary>
        private bool isPlay;
        /// <summary>
        /// Completions since the x10 offer last appeared; every third one shows the offer again.
        /// </summary>
        private int playTimes;
        /// <summary>
        /// Set after the chest video pays out, so the next-level click skips the interstitial ad.
        /// </summary>
        private bool isAds;

        private void Awake()
        {
            top = transform.Find("top");
            levelTitle = top.transform.Find("levelTitle").GetComponent<Text>();
            levelComplete = top.transform.Find("levelComplete").GetComponent<Text>();
            
            giftBG = transform.Find("giftBG").gameObject;
            gift = giftBG.transform.Find("gift").GetComponent<Image>();
            giftPercentage = gift.transform.Find("percentage").GetComponent<Text>();
            gold = transform.Find("gold").GetComponent<Text>();
            
            nextLevel = transform.Find("nextLevel").GetComponent<Button>();
            nextLevelText = nextLevel.transform.Find("Text").GetComponent<Text>();
            lightAnimation = transform.Find("lightAnimation");

            adsX10Button = transform.Find("ADSX10").GetComponent<Button>();
            _X10Text = adsX10Button.transform.Find("Image (1)/gold/goldText").GetComponent<Text>();
            adsGetGiftButton = transform.Find("ADSGetGift").GetComponent<Button>();
            _GetGiftText = adsGetGiftButton.transform.Find("Image (1)/getGift").GetComponent<Text>();

            unlockBG = transform.Find("unlockBG").gameObject;
            battleImage = unlockBG.transform.Find("unlockBattle").GetComponent<Image>();
            unlockText = battleImage.transform.Find("unlockText").GetComponent<Text>();
            SetADSButtonActive();
            
            // Restores chest state from the saved counter, so a chest left unclaimed at 100 or
            // more is still on offer when the panel is created.
            isGiftState = GameDataUtils.giftSchedule >= 100;
            gift.fillAmount = GameDataUtils.giftSchedule / 100f;
            singlePercentage = 16;
            unlockBG.gameObject.SetActive(false);

            SetLanguage();
            
            ButtonEventAdd();
        }

        private void Update()
        {
            if (isPlay)
            {
                // Spins the light by half a degree per frame, so its speed follows the frame rate.
                lightAnimation.Rotate(Vector3.forward,-0.5F);
            }
        }

        public void Init()
        {
            SetLanguage();
             
            isPlay = true;
            playTimes++;
            levelTitle.text=GameDataUtils.GetUnitLanguageStr("level")+"  "+GameDataUtils.currentLevel;
            // The configured min and max are scaled by 1000 after the draw, so a roll of 5 pays
            // 5000 coins; the amount is credited at once.
            earnMoney = new BigInteger(UnityEngine.Random.Range(GameDataUtils.earnMoney["min"], GameDataUtils.earnMoney["max"])*1000);
            GameDataUtils.CurrentMoney += earnMoney;
            GameDataUtils.giftSchedule += singlePercentage;
            gold.text = GameDataUtils.getUnitOnePointString(earnMoney);
            // Shows the x10 total here, replacing the generic label that SetLanguage wrote just
            // above.
            _X10Text.text= GameDataUtils.getUnitOnePointString(earnMoney*10);

            // Starting from 96, this completion brings the counter to 112, which crosses the
            // threshold and offers the chest.
            if (GameDataUtils.giftSchedule>=100)
            {
                
                SDKSupervisorDemo.GADesignEvent_NoKey("Chest_Appear");
                adsGetGiftButton.gameObject.SetActive(true);
                isGiftState = true;
            }
            else
            {
                // Both operands are plain bools, so & behaves like && here; the counter resets so
                // the next offer comes three completions later. When the chest branch is taken
                // instead, the counter keeps growing.
                if (playTimes%3==0&playTimes!=0)
                {
                    playTimes = 0;
                    adsX10Button.gameObject.SetActive(true);
                }
                
            }

            // With a chest on offer, the coin display and x10 offer are hidden. The button text is
            // raised to -491, which places the "lose gift" label; otherwise it sits at -741.
            if (isGiftState)
            {
                adsX10Button.gameObject.SetActive(false);
                gold.gameObject.SetActive(false);
                nextLevelText.text = GameDataUtils.GetUnitLanguageStr("losegift");
                nextLevelText.transform.localPosition=new Vector3(nextLevelText.transform.localPosition.x,-491,nextLevelText.transform.localPosition.z);
            }
            else
            {
                nextLevelText.text = GameDataUtils.GetUnitLanguageStr("clickGo");
                nextLevelText.transform.localPosition=new Vector3(nextLevelText.transform.localPosition.x,-741,nextLevelText.transform.localPosition.z);
            }
            
           
            
            // Fill animation starts from the current fill, which carries over from the previous
            // opening unless a reset cleared it.
            StartCoroutine(GiftAni());
        }

        private void SetADSButtonActive()
        {
            adsX10Button.gameObject.SetActive(false);
            adsGetGiftButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Clears the saved counter and the visible fill together, so the next GiftAni animates
        /// from zero.
        /// </summary>
        public void ResetGift()
        {
            GameDataUtils.giftSchedule = 0;
            gift.fillAmount = 0;
            giftPercentage.text = "0%";
        }

        IEnumerator GiftAni()
        {
            // The gap is measured once, so each step adds a sixtieth of it and the bar arrives in
            // about sixty fixed-update steps; e.g. 0.32 to 0.48 moves by about 0.0027 per step.
            float tempUpper = GameDataUtils.giftSchedule / 100f - gift.fillAmount;
            while (gift.fillAmount < GameDataUtils.giftSchedule / 100f)
            {
                gift.fillAmount += tempUpper / 60;
                // Percentage is truncated, not rounded, so 0.479 shows as 47%.
                giftPercentage.text = (int)(gift.fillAmount*100) + "%";
                yield return new WaitForFixedUpdate();
            }
            // Stops every coroutine on this component, not just this one.
            StopAllCoroutines();
        }

        private void NextLevelEvent()
        {
            Umeng.GA.StartLevel("Level-"+(GameDataUtils.currentLevel+1));
            SDKSupervisorDemo.GADesignEvent_NoKey("LevelInterADS_Appear");
            // Halts GiftAni if the fill is still animating, before the panel closes.
            StopAllCoroutines();
            if (GameDataUtils.isGuide)
            {
                GameController._instance._UIMain.GuideReset();
            }

            isPlay = false;
            
            GameController._instance._ballMove.AllClear();
            GameController._instance._CreatBattle.BattleCraet();
            GameController._instance._UIMain.SetLevel();
            GameController._instance.m_Pm.CloseCurrentPanel();
            
            // A counter of 100 or more means the chest was claimed or still pending, and below 1
            // means it was forfeited. Either way the chest view is restored to empty for the next
            // level; counts in between carry over.
            if (GameDataUtils.giftSchedule>=100||GameDataUtils.giftSchedule<1)
            {
                GameDataUtils.giftSchedule = 0;
                gift.fillAmount = 0;
                giftPercentage.text = "0%";
                unlockBG.gameObject.SetActive(false);
                gold.gameObject.SetActive(true);
                giftBG.SetActive(true);
            }
            SetADSButtonActive();
            GameController._instance.currentPlayState = PlayState.main;
        }
        
        private void ButtonEventAdd()
        {
            nextLevel.onClick.AddListener(delegate
            {
                 
                // First click on a pending chest forfeits it. It zeroes the counter, swaps the
                // layout back to coins plus x10, and returns without leaving the panel, so a
                // second click is needed to advance.
                if (isGiftState)
                {
                    isGiftState = false;
                    GameDataUtils.giftSchedule = 0;
                    gold.gameObject.SetActive(true);
                    adsX10Button.gameObject.SetActive(true);
                    adsGetGiftButton.gameObject.SetActive(false);
                    nextLevelText.transform.localPosition=new Vector3(nextLevelText.transform.localPosition.x,-741,nextLevelText.transform.localPosition.z);
                    nextLevelText.text = GameDataUtils.GetUnitLanguageStr("clickGo");
                    return;
                }
                else if(isAds)
                {
                    NextLevelEvent();
                }
                else
                {
                    // An interstitial is shown only when the cooldown has expired, an ad is
                    // loaded, no ad is playing and the level is past 1; in every other case the
                    // level advances straight away.
                    if (GameController._instance.adsCountDown <= 0 && SDKSupervisorDemo._ins.HasScreenADS &&
                        !SDKSupervisorDemo._ins.ADSPlaying && GameDataUtils.currentLevel > 1)
                    {
                        SDKSupervisorDemo._ins.ShowADS(1, 0, delegate
                        {
                            SDKSupervisorDemo.GADesignEvent_NoKey("LevelInterADS_ADS");
                            // Restarts the ten-unit cooldown before advancing, so the next
                            // interstitial waits for CountDownADS to bring it back to zero.
                            GameController._instance.adsCountDown = 10;
                            GameController._instance.CountDownADS();

                            NextLevelEvent();
                        }, null);
                    }
                    else
                    {
                        NextLevelEvent();
                    }
                }
                isAds = false;
                
            });
            adsX10Button.onClick.AddListener(delegate
            {
                SDKSupervisorDemo.GADesignEvent_NoKey("X10Coin_Click");
                // If no video is ready or one is already playing, the click does nothing.
                if (SDKSupervisorDemo._ins.HasVideoADS&&!SDKSupervisorDemo._ins.ADSPlaying)
                {
                    SDKSupervisorDemo._ins.ShowADS(2,0, delegate
                    {
                        SDKSupervisorDemo.GADesignEvent_NoKey("X10Coin_ADS:2");
                        playTimes = 0;
                        isPlay = false;
                        
                        GameController._instance._ballMove.AllClear();
                        GameController._instance._CreatBattle.BattleCraet();
                        GameController._instance._UIMain.SetLevel();
                        GameController._instance.m_Pm.CloseCurrentPanel();
            
                        // Same reset rule as NextLevelEvent. This path skips NextLevelEvent's
                        // analytics call, coroutine stop and guide reset.
                        if (GameDataUtils.giftSchedule>=100||GameDataUtils.giftSchedule<1)
                        {
                            GameDataUtils.giftSchedule = 0;
                            gift.fillAmount = 0;
                            giftPercentage.text = "0%";
                            unlockBG.gameObject.SetActive(false);
                            gold.gameObject.SetActive(true);
                            giftBG.SetActive(true);
                        }

                        // Init already credited one share, so adding nine makes ten; e.g. 5000
                        // earned yields 45000 more, 50000 in total.
                        GameDataUtils.CurrentMoney += earnMoney*9;
                        
                        SDKSupervisorDemo.GADesignEvent_NoKey("X10Coin_Appear");
                        SetADSButtonActive();
                        GameController._instance.currentPlayState = PlayState.main;
                    }, null);
                    
                }
            });
            adsGetGiftButton.onClick.AddListener(delegate
            {
                SDKSupervisorDemo.GADesignEvent_NoKey("Chest_Click");
                if (SDKSupervisorDemo._ins.HasVideoADS&&!SDKSupervisorDemo._ins.ADSPlaying)
                {
                    SDKSupervisorDemo._ins.ShowADS(2,0,delegate
                    {
                        SDKSupervisorDemo.GADesignEvent_NoKey("Chest_ADS:2");
                        // The counter is left at 100 or more here, so the later NextLevelEvent
                        // sees it as full and resets the chest view.
                        isAds = true;

                        isGiftState = false;
                        unlockBG.SetActive(true);
                        
                        giftBG.SetActive(false);
                       
                        // Draws the chest reward, then shows the resulting battle sprite from
                        // currentBattleMesh in the unlock panel.
                        GameController._instance.GetUIMesh(true).RandomBall(false,0);
                        
                        battleImage.sprite = GameController._instance.GetUIMesh(true).GetCurrentBattleMesh(GameDataUtils.currentBattleMesh);
                        nextLevelText.text = GameDataUtils.GetUnitLanguageStr("clickGo");
                        
                        SetADSButtonActive();
                    }, null);
                }
            });
        }

        /// <summary>
        /// Refreshes every static label from the language table; Init calls it first, then
        /// overwrites the title and x10 text with live values.
        /// </summary>
        private void SetLanguage()
        {
            levelTitle.text =GameDataUtils.GetUnitLanguageStr("level")+ " " + GameDataUtils.currentLevel;
            levelComplete.text =GameDataUtils.GetUnitLanguageStr("complete") ;
            nextLevelText.text = GameDataUtils.GetUnitLanguageStr("clickGo");
            _X10Text.text = GameDataUtils.GetUnitLanguageStr("GetX10");
            _GetGiftText.text = GameDataUtils.GetUnitLanguageStr("GetGift");
            unlockText.text = GameDataUtils.GetUnitLanguageStr("unLock");
        }
       
    }
