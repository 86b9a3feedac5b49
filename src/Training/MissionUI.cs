using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TorsaRen;
using TorsaRen.UI;

namespace Training
{
    public class MissionUI : SGUIElement
    {   
        [SerializeField]Bar missionBar = default;
        [SerializeField]Text missionNum = default;
        [SerializeField]Text missionType = default;
        [SerializeField]Text missionLock = default;
        
        /// <summary>
        /// onTweenComplete runs after the scale pulse and number fade-out, just before the next
        /// number slides in from below.
        /// </summary>
        public void Complete(TweenCallback onTweenComplete)
        {
            Sfx.Play("MissionComplete");
            
            // Roughly 1.95 seconds in total: 0.25 scale up, 1 hold, 0.2 scale down, then 0.25 fade
            // with a joined move.
            DOTween.Sequence()
                .Append(transform.DOScale(1.12f, 0.25f).SetEase(Ease.OutSine))
                .AppendCallback(()=>{DebugLog("Mission complete A");})
                .AppendInterval(1f)
                .AppendCallback(()=>{DebugLog("Mission complete B");})
                .AppendCallback(()=>{missionBar.PulseColor(Color.white, 1f, 0.25f);})
                .AppendCallback(()=>{DebugLog("Mission complete C");})
                .Append(
                    transform.DOScale(1f, 0.2f).SetEase(Ease.InQuad)
                )
                .AppendCallback(()=>{DebugLog("Mission complete D");})
                .Append(missionNum.DOFade(0, 0.25f))
                .AppendCallback(()=>{DebugLog("Mission complete E");})
                .Join(missionNum.transform.DOLocalMoveY(20, 0.25f))
                .AppendCallback(()=>{DebugLog("Mission complete F");})
                .AppendCallback(onTweenComplete)
                .AppendCallback(displayNextNum)
                .AppendCallback(()=>{DebugLog("G");});
            
        }
        
        private void DebugLog(string msg)
        {
        }
        
        private void displayNextNum()
        {
            
            missionNum.DOFade(1, 0.25f);
            // Starts 20 below and rises to 0, mirroring the exit move, so the number enters from
            // the opposite side.
            missionNum.transform.SetLocalY(-20);
            missionNum.transform.DOLocalMoveY(0, 0.25f);
        }
        
        public void Fail()
        {
            missionBar.PulseColor(Color.red, 0.5f, 0.22f);
            transform.DOShakePosition(0.3f, 8.5f, 50, 90, false, true);
        }
        
        public void StartMission(bool running,int rank, int num, MissionType type, int goal)
        {
            
            
            // Not running means every mission of this rank is done; the bar is disabled and only
            // the completion label shows.
            if(!running)
            {
                missionLock.text = Loc.Get("HeroStats/Rank" + rank) + " " + I2.Loc.ScriptLocalization.Training.MissionsCompleted;
                
                missionBar.Disable();
                missionNum.text = string.Empty;
                missionType.text = string.Empty;    
            }
            else
            {
                string typeText = Loc.Get("Training/MissionType/Mission" + type.Str());
                // Only these types append the goal; for others the label is the localized type
                // alone.
                switch(type)
                {
                    case MissionType.Combo :    typeText += (" x" + goal);                                                  break;
                    case MissionType.ComboStar :typeText += (" x" + goal);                                                  break;
                    case MissionType.Star :     typeText += (" " + goal + " " + I2.Loc.ScriptLocalization.Training.Stars);  break;
                    case MissionType.NoMistake: typeText += (" " + goal + " " + I2.Loc.ScriptLocalization.Common.Seconds.ToLower()); break;
                    default: break;
                }
                
                
                missionLock.text = string.Empty;
                missionBar.Enable();
                // num is zero-based, so mission 0 displays as "#1".
                missionNum.text = "#" + (num + 1);
                missionType.text = typeText;
            }
            
            
        }
        
        public void UpdateView(int curr, int goal)
        {
            missionBar.Set(curr, goal);
        }
    }
}
