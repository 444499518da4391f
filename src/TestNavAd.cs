/*
 * Wraps the UpArpu SDK's interstitial and native ad placements. InvAd is a lazily created
 * singleton that registers itself as listener, starts loading in its constructor and reloads after
 * a close or a failed video; NavAd loads a native ad and lays it out in a box sized relative to
 * the screen. Both track load and display state in public flags set by SDK callbacks. TestNavAd is
 * a MonoBehaviour that creates banner, native and rewarded video helpers, starts their loads and
 * reports video readiness in a text label.
 */
using System.Collections.Generic;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;
using UpArpuAds.Api;

public class InvAd : UpArpuInterstitialAdListener  
{
    private static InvAd instance;

    public bool isLoad = false;    
    public bool isOpen = false;
    public string interid="YOUR_INTERSTITIAL_PLACEMENT_ID";

    /// <summary>
    /// Private so that instances come only from getInstance; the first call registers this object
    /// with the SDK and requests an ad at once.
    /// </summary>
    private InvAd() {
        UpArpuInterstitialAd.Instance.setListener(this);
        loadInterstitialAd();
    }

    public static InvAd getInstance() {
        if (instance == null) {
            instance = new InvAd();
        }
        return instance;
    }


    #region adplat

    /// <summary>
    /// 判断是否有广告可以填充
    /// </summary>
    /// <returns><c>true</c>, 有广告可显示 <c>false</c>, 没有广告可显示 .</returns>
    public bool isAdReady()
    {
        // When nothing is ready a new load is requested, but the result still reflects the state
        // before that request.
        bool isReady = UpArpuInterstitialAd.Instance.hasInterstitialAdReady(interid);
        if(!isReady){
            loadInterstitialAd();
        }
        return isReady;
    }

    /// <summary>
    ///  加载广告
    /// </summary>
    public void loadInterstitialAd()
    {
       UpArpuInterstitialAd.Instance.loadInterstitialAd(interid);
    }

    /// <summary>
    ///  展示广告
    /// </summary>
    public void showInterstitialAd()
    {
        UpArpuInterstitialAd.Instance.showInterstitialAd(interid);
        // isOpen stays true until onInterstitialAdClose clears it.
        isOpen = true;
    }


    public void onInterstitialAdClick(string unitId) {
        Debug.Log("Interstitial ad-->onInterstitialAdClick " + unitId);
    }

    public void onInterstitialAdClose(string unitId) {
        isOpen = false;
        Debug.Log("Interstitial ad-->onInterstitialAdClose " + unitId);
        // A fresh ad is requested after each close so the next show has one loading.
        loadInterstitialAd();

    }

    public void onInterstitialAdEndPlayingVideo(string unitId) {
        Debug.Log("Interstitial ad-->onInterstitialAdEndPlayingVideo " + unitId);
    }

    public void onInterstitialAdFailedToPlayVideo(string unitId, string code, string message) {
        Debug.Log("Interstitial ad-->onInterstitialAdEndPlayingVideo " + message);
        loadInterstitialAd();
    }

    public void onInterstitialAdFailedToShow(string unitId) {
        Debug.Log("Interstitial ad-->onInterstitialAdFailedToShow ");
    }

    public void onInterstitialAdLoad(string unitId) {
        // Nothing in this class sets isLoad back to false.
        isLoad = true;
    }

    public void onInterstitialAdLoadFail(string unitId, string code, string message) {
        Debug.Log("Interstitial ad-->onInterstitialAdLoadFail " + message);
    }

    public void onInterstitialAdShow(string unitId) {
        Debug.Log("Interstitial ad-->onInterstitialAdShow ");
    }

    public void onInterstitialAdStartPlayingVideo(string unitId) {
        Debug.Log("Interstitial ad-->onInterstitialAdStartPlayingVideo ");
    }

    #endregion

}


public class NavAd : UpArpuNativeAdListener
{
    public bool isLoad = false;    
    public bool isFinish = false;
    public bool isShowing = false;
    public string mPlacementId_native_all = "YOUR_NATIVE_PLACEMENT_ID";
    
    /// <summary> 
    /// 初始化原生广告
    /// </summary>
    public void loadNative() {
        Debug.Log("Developer load native, unit id = " + mPlacementId_native_all);
        // The listener is set again on every load, and the local extras are registered for the
        // placement before the load request.
        UpArpuNativeAd.Instance.setListener(this);

        Dictionary<string, string> uparpu_local_extras = new Dictionary<string, string>();
        uparpu_local_extras.Add("gdtadtype", "3");
        uparpu_local_extras.Add("gdtad_width", "-1");
        uparpu_local_extras.Add("gdtad_height", "-1");
        UpArpuNativeAd.Instance.setLocalExtra(mPlacementId_native_all, uparpu_local_extras);

        Dictionary<string, string> uparpu_requestExtras = new Dictionary<string, string>();
        uparpu_requestExtras.Add("age", "22");
        uparpu_requestExtras.Add("sex", "lady");
        uparpu_requestExtras.Add("native", "0");
        UpArpuNativeAd.Instance.loadNativeAd(mPlacementId_native_all, uparpu_requestExtras);
    }

    /// <summary>
    /// top, wWidth and wHeight are fractions of the screen; e.g. on 1080x1920 with wWidth 0.75,
    /// wHeight 0.25 and top 0.5, the box is 810x480 at x 135, y 960, centred horizontally.
    /// </summary>
    public void showNative(float top,float wWidth,float wHeight) {

        isFinish = false;
        isShowing = true;
        
        Debug.Log("Developer show native....");
        
        //进行UI样式设置
        UpArpuNativeConfig nativeCfg = new UpArpuNativeConfig();


        string bgColor = "#ffffff";
        string textColor = "#000000";
        
        //Top容器
        int width = (int)(Screen.width*wWidth);
        int height = (int) (wHeight * Screen.height);
        int x = (Screen.width-width)/2;
        int y = (int) (Screen.height*top);
        int align_center=17;
        nativeCfg.parentProperty = new UpArpuNativeItemProperty(x, y, width, height, bgColor, textColor, align_center);
        /* logo Icon */
        int wh = width*3/10;
        x=0;
        y=0;
        align_center=17;
        // The logo and app icon are given zero width and height at the box origin.
        nativeCfg.adLogoProperty = new UpArpuNativeItemProperty(x, y, 0, 0, bgColor, textColor, align_center);
        /* appIcon */
        nativeCfg.appIconProperty = new UpArpuNativeItemProperty(x, y, 0, 0, bgColor, textColor, align_center);

        /* CTA Button */

        int ctaBtnW = width;
        int ctaBtnH = height/6;
        // The call-to-action button is a fixed 100x60 block in the bottom-right corner of the box.
        nativeCfg.ctaButtonProperty = new UpArpuNativeItemProperty(width-100, height-60, 100, 60, "#ffffffff", "#333333", 14);

        /* desc */
        int descW = width/2;
        int descH = height/6;
        nativeCfg.descProperty = new UpArpuNativeItemProperty(0, 0, 0, 0, bgColor, "#777777", align_center);

        /* Image */
        nativeCfg.mainImageProperty = new UpArpuNativeItemProperty(10, 10, width-20, height-20-60, bgColor, textColor, align_center);
        /* Title */
        nativeCfg.titleProperty = new UpArpuNativeItemProperty(0, height-60, width-100, 60, bgColor, "#333333", 14);
        
        // The main image is inset 10 on each side and stops above a 60-high bottom strip, so an
        // 810x480 box gives a 790x400 image; the title fills that strip to the left of the button.
        UpArpuNativeAdView adView = new UpArpuNativeAdView(nativeCfg);

        // The view is stored in UparpuManager so that cleanView can remove the same view later.
        UparpuManager.upArpuNativeAdView = adView;
        
        Debug.Log("Developer renderAdToScene--->");
        UpArpuNativeAd.Instance.renderAdToScene(mPlacementId_native_all, adView);
        
    }

    /// <summary>
    /// 清理界面
    /// </summary>
    public void cleanView()
    {
        // After the view is removed, a new native ad is requested.
        UpArpuNativeAd.Instance.cleanAdView(mPlacementId_native_all,UparpuManager.upArpuNativeAdView);
        isShowing = false;
        loadNative();
    }

    /// <summary>
    /// 判断是否有广告可以填充
    /// </summary>
    /// <returns><c>true</c>, 有广告可显示 <c>false</c>, 没有广告可显示 .</returns>
    public bool isAdReady()
    {
        // Unlike InvAd, a new load is requested on every check, whether an ad is ready or not.
        bool isReady = UpArpuNativeAd.Instance.hasAdReady(mPlacementId_native_all);
        loadNative();
        return isReady;
    }

    public void onAdClicked(string unitId) {
    }
    
    public void onAdImpressed(string unitId) {
    }
    
    public void onAdLoaded(string unitId) {
        isLoad = true;
    }
    
    public void onAdLoadFail(string unitId, string code, string message) {
        isLoad = false;
    }
    
 
    public void onAdVideoEnd(string unitId) {
        // A finished video marks the ad done and no longer showing.
        isFinish = true;
        isShowing = false;
    }
    
    public void onAdVideoProgress(string unitId, int progress) {
    }
    
    public void onAdVideoStart(string unitId) {
    }
    
    void Start() {
    }
    
    void Update() {
    }
}    


/// <summary>
/// Manual test behaviour for the ad helpers; Unity calls Start once before the first Update.
/// </summary>
public class TestNavAd : MonoBehaviour {

	public Text t=null;
	private NavAd ad;
	private BarAd bar;
	private VidAd vid;
	private InvAd inv;
	// Use this for initialization
	void Start () {
		bar = new BarAd ();
		ad = new NavAd ();
		vid = new VidAd ();
		// Placement ids are overwritten after construction and before the loads start, so each
		// load uses these values.
		bar.bannerid = "YOUR_BANNER_PLACEMENT_ID";
		ad.mPlacementId_native_all = "YOUR_NATIVE_PLACEMENT_ID";
		vid.mPlacementId_rewardvideo_all = "YOUR_REWARDED_VIDEO_PLACEMENT_ID";

		ad.loadNative ();
		bar.loadBannerAd ();
		vid.loadVideo ();

		// t is optional; the check skips the label when no Text is assigned.
		if(t){
			t.text = "begin loading";
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(bar.isLoad && !bar.isShow){
		}
	}

	/// <summary>
	/// Only reports in the label whether the rewarded video is ready; no ad is shown.
	/// </summary>
	public void click2(){
		if(vid.isReady()){
			if(t){
				t.text = "show v";
			}
		}else{
			if(t){
				t.text = "no load v";
			}
		}
	}
}
