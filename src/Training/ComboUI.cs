/*
 * Shows two combo counters read from ProgressManager, a normal combo and a star combo. Each
 * counter has an icon and a text whose sprite, font size and colour depend on the threshold step
 * the count has reached. ProgressManager arrives through Zenject method injection, which has to
 * happen before Start. Start hides the new-best markers and listens to OnNewBest. Miss and
 * MissComboStar flash a counter red and then call UpdateCombo(true). UpdateCombo redraws both
 * counters only while MainTraining.Running is true, then asks the objective UI to recheck combos.
 * Update adds debug keys.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Zenject;
using TorsaRen;
using TorsaRen.UI;

namespace Training
{
    public class ComboUI : SGBehaviour
    {
        [SerializeField]private Image comboIcon = default;
        [SerializeField]private Image comboStarIcon = default;
        [SerializeField]private SGText comboText = default;
        [SerializeField]private SGText comboStarText = default;
        
        [SerializeField]private GameObject newBest = default;
        [SerializeField]private GameObject newBestStar = default;
        /// <summary>
        /// Indexed by step index 0 to 4, so this array and the two sprite arrays need at least five
        /// entries each.
        /// </summary>
        [SerializeField]private Color[] StepFontColor = default; 
        [SerializeField]private Sprite[] StepComboIcon = default; 
        [SerializeField]private Sprite[] StepComboStarIcon = default; 
        
        private bool hasCompletedMedalCombo, hasCompletedMedalComboStar, hasCompletedMedalMission;
        private ProgressManager progress;

        /// <summary>
        /// Ascending thresholds. currStepCombo scans from the highest step down and returns the
        /// first index whose threshold the combo reaches; for example, a combo of 120 gives index 2
        /// (100) and 450 gives 4, while anything below 0 falls back to 0.
        /// </summary>
        private readonly int[] StepsCombo = new int[]{0, 50, 100, 300, 400};
        private int currStepCombo
        {
            get{
                for(int i = StepsCombo.Length - 1; i >= 0; i--)
                {
                    if(progress.Combo >= StepsCombo[i]){return i;}
                }
                return 0;
            }
        }
        
        /// <summary>
        /// Star thresholds, read the same way: a star combo of 34 gives index 2 (20) and 50 or more
        /// gives 4.
        /// </summary>
        private readonly int[] StepsComboStar = new int[]{0, 10, 20, 35, 50};
        /// <summary>
        /// Font size per step index, shared by both counters.
        /// </summary>
        private readonly int[] StepFontSize = new int[]{70, 85, 100, 115, 135};
        private int currStepComboStar
        {
            get{
                for(int i = StepsComboStar.Length - 1; i >= 0; i--)
                {
                    if(progress.ComboStar >= StepsComboStar[i]){return i;}
                }
                return 0;
            }
        }
        
        
        /// <summary>
        /// Zenject method injection; Start and UpdateCombo dereference progress, so this must run
        /// before them.
        /// </summary>
        [Inject] void Init(ProgressManager progress)
        {
            this.progress = progress;
        }
        
        
        protected override void Start()
        {
            base.Start();
            
            ResetHighscore();
            progress.OnNewBest += displayNewBest;
        }
        
        /// <summary>
        /// true marks a new best for the star combo, false for the normal combo.
        /// </summary>
        private void displayNewBest(bool star)
        {
            if(star) newBestStar.SetActive(true);
            else     newBest    .SetActive(true);
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // progress stays null if injection never ran, so the unsubscribe is skipped in that
            // case.
            if(progress != null)progress.OnNewBest -= displayNewBest;
    
        }
        
        /// <summary>
        /// Running tweens are killed first so the new red flash and shake do not stack on
        /// unfinished ones; ResetHighscore here hides both new-best markers, while MissComboStar
        /// hides only the star one.
        /// </summary>
        public void Miss()
        {
            comboText.DOKill();
            comboText.transform.DOKill();
            
            ResetHighscore();
            comboText.transform.rotation = Maths.Angle2D(0);
            comboText.ResetColor();
            
            // From() tweens from red back to the current colour over one second; when it
            // completes, UpdateCombo(true) redraws both counters and also animates the star text.
            comboText.Text.DOColor(Color.red, 1).From().OnComplete(()=>{UpdateCombo(true);});
            comboText.transform.DOPunchRotation(new Vector3(0,0,8), 0.8f, 10, 1);
        }
        
        public void MissComboStar()
        {
            comboStarText.DOKill();
            comboStarText.transform.DOKill();
            
            newBestStar.SetActive(false);
            comboStarText.transform.rotation = Maths.Angle2D(0);
            comboStarText.ResetColor();
            
            comboStarText.Text.DOColor(Color.red, 1).From().OnComplete(()=>{UpdateCombo(true);});
            comboStarText.transform.DOPunchRotation(new Vector3(0,0,8), 0.8f, 10, 1);
        }
        
        public void ResetHighscore()
        {
            newBest.SetActive(false);
            newBestStar.SetActive(false);
        }
        
        /// <summary>
        /// Applies the look of the current step: for example, at step 2 the font size is 100 and
        /// the colour is StepFontColor[2]. It then pops the text from scale 1.085 down to 1 over
        /// 0.27 seconds.
        /// </summary>
        private void updateComboText(Text text, bool star = false)
        {
            text.transform.DOKill();
            
            int i = star ? currStepComboStar : currStepCombo;
            text.transform.rotation = Maths.Angle2D(0);
            text.fontSize = StepFontSize[i];
            text.color = StepFontColor[i];
            text.transform.localScale = Vector3.one;
            
            text.transform.DOScale(1.085f, 0.27f).SetEase(Ease.OutBack)
                .From();
        }
        
        public void UpdateCombo(bool tweenStar = false)
        {
            // Outside a running training nothing is redrawn, and the objective check is skipped
            // too.
            if(!MainTraining.Running)return;
            
            comboText.transform.rotation = Maths.Angle2D(0);
            comboText.ResetColor();
            
            // Concatenating with string.Empty turns the integer into its decimal text.
            comboText.Text.text = string.Empty + progress.Combo;
            comboIcon.sprite = StepComboIcon[currStepCombo];
            comboIcon.SetNativeSize();
            updateComboText(comboText.Text);
            
            comboStarText.Text.text = string.Empty + progress.ComboStar;
            comboStarIcon.sprite = StepComboStarIcon[currStepComboStar];
            comboStarIcon.SetNativeSize();
            // The normal combo text is always animated; the star text only when tweenStar is true.
            if(tweenStar) updateComboText(comboStarText.Text, true);
            
            MainTraining.UI.ObjectiveUI.CheckCombos();
        }
        
        private void Update()
        {
            
            // Debug keys, active only when SGDebug.DebugOn is set. Holding F1 adds one combo per
            // frame and each F2 press adds 25. F4 calls DebugComplete, and holding Keypad0 sets
            // the combo to 300, which is step 3.
            if(SGDebug.DebugOn)
            {
                if(Input.GetKey(KeyCode.F1))
                {
                    progress.Combo++;
                    UpdateCombo(false);
                }
                
                if(Input.GetKeyDown(KeyCode.F2))
                {
                    progress.Combo += 25;
                    UpdateCombo(false);
                }
                
                if(Input.GetKeyDown(KeyCode.F4))
                {
                    progress.DebugComplete();
                }
                
                if(Input.GetKey(KeyCode.Keypad0))
                {
                    progress.Combo = 300;
                    UpdateCombo(false);
                }
            }
            
        }
        
    }    
}
