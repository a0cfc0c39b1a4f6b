/*
 * Singleton that holds one IAd backend (a QiXunAd by default, replaceable through curAd) and
 * passes video and interstitial requests to it. It keeps the caller's latest callback so that
 * InvokeVedioCallback or InvokeIntersectCallback can report results back. Interstitials are
 * throttled per customVal by the time elapsed since Init and since that key last showed.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdManager {
    private static AdManager _instace;
    private AdManager(){ 
        _curAd = new QiXunAd();
    }
    public static int ADDMONEY_TYPE = 0 ,REVIVE_TYPE = 2,
    INTERSECT_CUSTOM_EXIT = 1,INTERSECT_CUSTOM_FIRST = 2,
    INTERSECT_CUSTOM_STARTLEVEL = 3,INTERSECT_CUSTOM_PAUSE = 4,
    INTERSECT_CUSTOM_ENDLEVEL = 5 ;
    public static AdManager instance{
        get{
            if(_instace == null){
                _instace = new AdManager();
            }
            return _instace;
        }
    }

    public void Init()
    {
        _startTime = Time.time;
        // Starting these at -120 lets the first pause or end-level request pass either gap check:
        // at Time.time 10, 10 - (-120) = 130 > 90.
        _mapIntesectTime[INTERSECT_CUSTOM_PAUSE] = -120;
        _mapIntesectTime[INTERSECT_CUSTOM_ENDLEVEL] = -120;
        _curAd.Init();

    }

    private IAd _curAd;
    public IAd curAd{
        get{
            return _curAd;
        }
        set{
            _curAd = value;
        }
    }
    private float _startTime;

    private System.Action<int> _onCallback;
    private System.Action<int> _onIntersectCallback;
    private Dictionary<int,float> _mapIntesectTime = new Dictionary<int,float>();
    public void InvokeVedioCallback(int customVal){
        // The 50 gold reward is granted before the stored callback runs.
        if(customVal == ADDMONEY_TYPE){
            PlayerData.instance.gold += 50;
        }
        if(_onCallback != null){
            _onCallback(customVal);
        }
    }
    public void InvokeIntersectCallback(int customVal){

        if(_onIntersectCallback != null){
            _onIntersectCallback(customVal);
        }
        // The stored callback runs before the application quits.
        if(customVal == INTERSECT_CUSTOM_EXIT){
            Application.Quit();
        } 
    }
    public void PlayVideo(int customVal,System.Action<int> onFinish){
        // Only one callback is kept, so a later PlayVideo replaces one still pending.
        _onCallback = onFinish;
        _curAd.ShowVideo(customVal);
    }
    public void ShowInterstitial(string pageType,int customVal,System.Action<int> onClosed){
        if(_mapIntesectTime.ContainsKey(customVal)){
            // For 240 seconds after Init, a key needs 90 seconds between shows, and 120 seconds
            // after that.
            if(Time.time - _startTime > 60* 4){
                if(Time.time - _mapIntesectTime[customVal] > 120 ){

                    _onIntersectCallback = onClosed;
                    _mapIntesectTime[customVal] = Time.time;
                    _curAd.ShowInterstitial(pageType,0,customVal);
                }else{
                    // A throttled ad still reports as closed right away.
                    if(onClosed != null){
                        onClosed(customVal);
                    }
                }
            }else{
                if(Time.time - _mapIntesectTime[customVal] > 30 * 3){
                    
                    _onIntersectCallback = onClosed;
                    _mapIntesectTime[customVal] = Time.time;
                    _curAd.ShowInterstitial(pageType,0,customVal);
                }else{
                    if(onClosed != null){
                        onClosed(customVal);
                    }
                }
            }
        }else{
            // Keys without a stored time are never throttled and no time is recorded for them.
            _onIntersectCallback = onClosed;
            _curAd.ShowInterstitial(pageType,0,customVal);
        }
    }
}
