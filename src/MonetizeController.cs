/*
 * Drives ads and rewards: it counts menu visits to pace interstitials, keeps the reward buttons in
 * step with rewarded-ad availability, pays coins for completed rewarded videos or surveys, and
 * hides the banner while the ragdoll is enabled. Awake sets default prices and subscribes to the
 * monetize system and the state machine. Once the monetize system reports it is initialised,
 * remote parameters replace the defaults and the mediators and the "pollfish" network are cached.
 * The no-ads button first tries a "pollfish" survey and falls back to an in-app purchase, and
 * SetAdEnable turns ads off and stores that in PlayerData.
 */
using UnityEngine;
using Velralix.Monetize;
using GoogleMobileAds.Api;
using System;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class MonetizeController : Singleton<MonetizeController>
{
    /// <summary>
    /// Updated together by SetupIncentivizedViews; a null array makes Awake throw, because LINQ's
    /// All rejects a null source.
    /// </summary>
    public UIIncentivizedView[] m_incentivizedViews;

    public UIManualButton m_noAdButton;

    /// <summary>
    /// Counts entries into MainMenu since the last interstitial; ShowInterstitial resets it once it
    /// reaches m_interstitialShowTick (6 by default, then the remote "interstitialShowTick").
    /// </summary>
    private int m_interstitialTickCount;
    private int m_interstitialShowTick;

    /// <summary>
    /// True between an interstitial's Show and Hide events.
    /// </summary>
    private bool m_wasOpenedInterstitial;

    /// <summary>
    /// A survey pays m_surveyCost and a video pays the low or high value: 2000, 250 and 300 by
    /// default, replaced by remote values.
    /// </summary>
    private int m_surveyCost;
    private int m_videoLowCost;
    private int m_videoHighCost;
    /// <summary>
    /// The reward fixed when the current rewarded ad was prepared; kept so later Hide events and
    /// pause refreshes show the same amount.
    /// </summary>
    private int m_coinCount;

    private Velralix.Monetize.AdNetworkAdapter m_networkPollfish;

    private Velralix.Monetize.AdMediator m_incentivizedMediator;
    private Velralix.Monetize.AdMediator m_interstitialMediator;

    /// <summary>
    /// True while a survey opened from the no-ads button is running; its completion then turns ads
    /// off instead of paying coins.
    /// </summary>
    private bool m_wasPollfishShowForNoAds = false;

    // Временная переменная для Polllfish
    private bool m_usePollfishToNoAds = true;

    public bool WasOpenedInterstitial{ get{ return m_wasOpenedInterstitial; } set{ m_wasOpenedInterstitial = value; } }

    void Awake()
    {
        m_surveyCost = 2000;
        m_videoLowCost = 250;
        m_videoHighCost = 300;
       
        // Reward buttons start as not ready until a rewarded ad reports Prepared.
        SetupIncentivizedViews(false, false);

        m_interstitialShowTick = 6;
        
        MonetizeSystem.OnInitialiseComplete += OnMediationSystemInitialiseComplete;
        MonetizeSystem.OnAdNetworkEvent += OnCurrentNetworkEvent;
        
			// These static events are unsubscribed in OnDestroy.
			StateMachine.OnChangedState += OnChangedState;
        Singleton<BodyController>.Instance.OnEnabledRagdoll += OnEnabledRagdoll;
    }

    void OnDestroy()
    {
        MonetizeSystem.OnInitialiseComplete -= OnMediationSystemInitialiseComplete;
        MonetizeSystem.OnAdNetworkEvent -= OnCurrentNetworkEvent;
        StateMachine.OnChangedState -= OnChangedState;
    }

	void Start() 
	{
        // Ads already disabled in saved data: the button is hidden at once, without animation, at
        // launch.
        if (!Singleton<PlayerData>.Instance.IsAdsEnable)
        {
            SetAdEnable(false, true);
        }
	}

    void OnApplicationPause(bool pauseStatus)
    {
        if (m_incentivizedMediator != null)
        {
            // Runs on both pause and resume; the views are only refreshed when no rewarded ad is
            // ready, keeping the last coin amount.
            if (!m_incentivizedMediator.IsAdReady)
            {
                // После выхода из паузы, может быть фон и размытие
                SetupIncentivizedViews(false, false, m_coinCount);
            }
        }
    }

    void OnMediationSystemInitialiseComplete()
    {
        AdMobAdapter admob = Singleton<MonetizeSystem>.Instance.GetNetwork("admob") as AdMobAdapter;
        
        admob.BannerPosition = GoogleMobileAds.Api.AdPosition.Bottom;
        admob.BannerSize     = GoogleMobileAds.Api.AdSize.SmartBanner;
        // Rewarded ads are fetched even with ads disabled, since they earn coins; interstitials
        // and banners only when ads are on.
        MonetizeSystem.Fetch(Velralix.Monetize.AdType.Incentivized);

        if (Singleton<PlayerData>.Instance.IsAdsEnable)
        {
            MonetizeSystem.Fetch(Velralix.Monetize.AdType.Interstitial);
            MonetizeSystem.Fetch(Velralix.Monetize.AdType.Banner);
        }

        // Convert.ToInt16 throws OverflowException for values outside -32768..32767, and the bool
        // cast throws if the parameter is not a boxed bool.
        m_interstitialShowTick = Convert.ToInt16(Singleton<MonetizeSystem>.Instance.m_userParameters["interstitialShowTick"]);
        m_surveyCost = Convert.ToInt16(Singleton<MonetizeSystem>.Instance.m_userParameters["surveyCost"]);
        m_videoLowCost = Convert.ToInt16(Singleton<MonetizeSystem>.Instance.m_userParameters["videoLowCost"]);
        m_videoHighCost = Convert.ToInt16(Singleton<MonetizeSystem>.Instance.m_userParameters["videoHighCost"]);
        m_usePollfishToNoAds = (bool)Singleton<MonetizeSystem>.Instance.m_userParameters["usePollfishToNotAds"];

        m_networkPollfish = Singleton<MonetizeSystem>.Instance.GetNetwork("pollfish");
        m_incentivizedMediator = Singleton<MonetizeSystem>.Instance.GetMediator(Velralix.Monetize.AdType.Incentivized);
        m_interstitialMediator = Singleton<MonetizeSystem>.Instance.GetMediator(Velralix.Monetize.AdType.Interstitial);

        // Subscribed here, so survey show and hide handling only starts after initialisation.
        m_networkPollfish.OnEvent += OnPollfishEvent;
    }

    void OnCurrentNetworkEvent(AdType adType, AdNetworkAdapter network, AdNetworkAdapter.AdEvent adEvent)
    {
        switch (adType)
        {
            case AdType.Interstitial: 
                 {
                    // Other interstitial events leave the flag unchanged.
                    if (adEvent == AdNetworkAdapter.AdEvent.Show)
                    {
                        m_wasOpenedInterstitial = true;
                    }
                    else if (adEvent == AdNetworkAdapter.AdEvent.Hide)
                    {
                        m_wasOpenedInterstitial = false;
                    }
                 }break;
            case AdType.Incentivized: 
                {
                    bool isSurveyNetwork = network.m_networkName == "pollfish";

                    if (adEvent == AdNetworkAdapter.AdEvent.Prepared)
                    {
                        if (isSurveyNetwork)
                        {
                            m_coinCount = m_surveyCost;
                        }
                        else
                        {
                            // Random.Range(0, 10) on ints yields 0..9 and values 0..6 pick the low
                            // reward, so with the defaults 7 in 10 videos pay 250 and 3 in 10 pay
                            // 300.
                            m_coinCount = (UnityEngine.Random.Range(0, 10) < 7) ? m_videoLowCost : m_videoHighCost;
                        }

                        SetupIncentivizedViews(true, isSurveyNetwork, m_coinCount);
                    }
                    else if (adEvent == AdNetworkAdapter.AdEvent.Hide || adEvent == AdNetworkAdapter.AdEvent.IncentivizedNotComplete)
                    {
                        // Both a close and an unfinished view switch the buttons to not ready
                        // until the next Prepared.
                        SetupIncentivizedViews(false, isSurveyNetwork, m_coinCount);
                    }

                    // Checked apart from the events above; the amount is the one fixed at
                    // Prepared, e.g. 2000 for a survey with the defaults.
                    if (adEvent == AdNetworkAdapter.AdEvent.IncentivizedComplete)
                    {
                        // Если рекламу убирали с помощью Pollfish, то без монет
                        int count = m_coinCount;

                        if (isSurveyNetwork)
                        {
                            count = m_wasPollfishShowForNoAds ? 0 : m_coinCount;
                        }

                        // A zero amount, as for a no-ads survey or a zero remote cost, adds
                        // nothing.
                        if (count != 0)
                        {
                            Singleton<PlayerData>.Instance.Money += count;
                        }
                    }
                }break;
            case AdType.Video: 
                {

                }break;
        };
    }

    void OnPollfishEvent(AdNetworkAdapter network, AdType adType, AdNetworkAdapter.AdEvent adEvent)
    {
        // Если устройство не поддерживается, то ручной способ отключения
        if (m_wasPollfishShowForNoAds && adEvent == AdNetworkAdapter.AdEvent.IncentivizedComplete)
        {
            // Completing the survey started by OnClickNoAds turns ads off, hiding the button with
            // animation, and clears the flag so a later survey pays coins again.
            SetAdEnable(false);
            m_wasPollfishShowForNoAds = false;
        }

        if (adEvent == AdNetworkAdapter.AdEvent.Show)
        {
            // Game sound stays muted for as long as a survey is on screen.
            Singleton<SoundController>.Instance.IsMute = true;
        }
        else if (adEvent == AdNetworkAdapter.AdEvent.Hide)
        {
            Singleton<SoundController>.Instance.IsMute = false;
            // Hide also clears the flag, so a survey closed without completing leaves ads on.
            m_wasPollfishShowForNoAds = false;
        }
    }

    void OnChangedState(IState prevState, IState nextState) 
    {
        // Each entry into MainMenu, from any state, counts one tick and then tries an
        // interstitial; with a threshold of 6 the sixth entry shows one.
        switch(nextState.m_stateName)
        {
            case "MainMenu": 
                IncreaseInterstitialTick();
                ShowInterstitial();       
                break;
        }

        if (prevState != null)
        {
            switch (prevState.m_stateName)
            {
                case "GameOver": 
                                 break;
            }
        }
    }

    void OnEnabledRagdoll(bool enabledRagdoll)
    {
        // The banner is left alone once ads are disabled.
        if (!Singleton<PlayerData>.Instance.IsAdsEnable) return;

        if (enabledRagdoll)
        {
            // The banner is hidden while the ragdoll is enabled and shown again when it is turned
            // off.
            MonetizeSystem.Hide(Velralix.Monetize.AdType.Banner);
        }
        else
        {
            MonetizeSystem.Show(AdType.Banner);
        }
    }
 
    public void IncreaseInterstitialTick(int count = 1)
    {
        m_interstitialTickCount += count;
    }

    /// <summary>
    /// Unlike ShowInterstitial, this also needs the mediator to exist and have an ad ready, so it
    /// returns false before initialisation.
    /// </summary>
    public bool IsInterstitialReadyToShow()
    {
        if (!Singleton<PlayerData>.Instance.IsAdsEnable || m_interstitialMediator == null) return false;

        if (!m_interstitialMediator.IsAdReady || m_interstitialTickCount < m_interstitialShowTick)
            return false;
        else
            return true;
    }

    public bool ShowInterstitial()
    {
        if (!Singleton<PlayerData>.Instance.IsAdsEnable) return false;

        // Reaching the threshold resets the counter to 0 and requests a show, returning true for
        // that request and false otherwise.
        if (m_interstitialTickCount >= m_interstitialShowTick)
        {
            m_interstitialTickCount = 0;
            MonetizeSystem.Show(AdType.Interstitial);

            return true;
        }

        return false;
    }

    public void ShowIncentivized()
    {
        MonetizeSystem.Show(AdType.Incentivized);
    }

    void SetupIncentivizedViews(bool isReady, bool isSurvey, int coinCount = 0)
    {
        // LINQ All stops at the first false result, so the lambda returns true to make it visit
        // every view; an empty array does nothing.
        m_incentivizedViews.All(v =>  
        {
            v.SetupParameters(isReady, isSurvey, coinCount);  
            return true; 
        });
    }

    // Убираем без рекламы или без Pollfish если он есть и сработал
    public void OnClickNoAds(UIPurchaseButton purchaseButton)
    {
        // Does nothing once ads are already disabled.
        if (Singleton<PlayerData>.Instance.IsAdsEnable)
        {
            m_wasPollfishShowForNoAds = false;

            // Через Pollfish только на некоторых устройствах, на которых не работает IAP
            if (m_networkPollfish != null && m_usePollfishToNoAds &&
                m_networkPollfish.IsReady(Velralix.Monetize.AdType.Incentivized))
            {
                // Show's result chooses the path: false falls through to the in-app purchase
                // below.
                m_wasPollfishShowForNoAds = m_networkPollfish.Show(Velralix.Monetize.AdType.Incentivized);
            }
            
            // Analytics Event
            Analytics.CustomEvent("click ad-free", null);

            // IAP, если не сработал Pollfish
            if (!m_wasPollfishShowForNoAds)
            {
                purchaseButton.PerformPurchase();
            }
        }
    }

    public void SetAdEnable(bool adsEnabled, bool immediatelyButtonHide = false)
    {
        m_noAdButton.enabled = adsEnabled;

        // Passing true only re-enables the button component and stores the flag; it does not
        // reactivate the button object or show the banner.
        if (!adsEnabled)
        {
            // True deactivates the button's GameObject at once, as Start does; false uses the
            // button's own Hide.
            if(immediatelyButtonHide)
                m_noAdButton.gameObject.SetActive(false);
            else
                m_noAdButton.Hide();

            MonetizeSystem.Hide(Velralix.Monetize.AdType.Banner);
        }
  
        // Stored last, so the IsAdsEnable checks for banner, interstitial and no-ads handling see
        // the new value from here on.
        Singleton<PlayerData>.Instance.IsAdsEnable = adsEnabled;
    }
}
