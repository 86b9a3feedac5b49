/*
 * Shows an NPC dialog box that types out localised lines one at a time. Begin loads the lines,
 * sets up the avatar and tweens the box in, then calls writeNextLine after the intro. LateUpdate
 * turns clicks into finishing or advancing a line, and a long hold closes the box. Each line is
 * parsed by DialogParser and typed with its emotion's settings, while updateText pauses at
 * punctuation and plays typing sounds. Close tweens the box out, and complete then hides it or
 * waits for the loot before starting the next queued dialog or raising Completed.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using TorsaRen;
using TorsaRen.Animation;
using TorsaRen.UI;
using DG.Tweening;
using resources;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using AnimationSpine;

// dialog
public class Dialog : SGUIElement
{
    public delegate void LineHandler(int index);

    public event Action Completed;

    public event LineHandler Write;

    /// <summary>
    /// Shared by the call that starts the first line and by the calls that resume typing after
    /// punctuation, so killing this id cancels both.
    /// </summary>
    public const string TweenDelayedCall = "DialogDelayedCallId";
    /// <summary>
    /// Tags Close's mask and avatar tweens so that a new Begin can stop them.
    /// </summary>
    public const string TweenClosing = "DialogTweenClosing";

    [SerializeField]
    private Text title;
    [SerializeField]
    private SGUIElement titleFrame;
    [SerializeField]
    private SGUIElement content;
    [SerializeField]
    private SGUIElement frame;
    [SerializeField]
    private Image mask;
    [SerializeField]
    private ObjectSpawner lootSpawner;
    [SerializeField]
    private SoulSkin skin;
    [SerializeField]
    private SGAnimation internalAnim;

    private const float TitleLeftX = 438f;
    private const float TitleRightX = 1330f;

    private Localize titleLoc;

    /// <summary>
    /// True from Begin until Close; while it is true, further Begin calls are queued instead of
    /// shown.
    /// </summary>
    public static bool Running { get; private set; }

    public string DialogId { get; set; }

    /// <summary>
    /// Begin calls made while a dialog runs; complete replays them first in, first out.
    /// </summary>
    private List<QueuedDialog> queuedDialog;
    private List<string> lines;
    private EmotionDataStru emotionData;
    /// <summary>
    /// Is -1 before the first line is written, and LateUpdate ignores clicks while it stays -1.
    /// </summary>
    private int lineIndex;
    /// <summary>
    /// Set when typing of the current line ends or a click cuts it short; it decides whether a
    /// click finishes the line or advances to the next one.
    /// </summary>
    private bool lineComplete;
    private string currLine;
    /// <summary>
    /// Set by Close so that running out of lines during the closing does not call Close again;
    /// Begin clears it.
    /// </summary>
    private bool closing;
    /// <summary>
    /// Last text seen by updateText, so it reacts once per new character and not on every tween
    /// update.
    /// </summary>
    private string prevText;
    private Tweener tweenWrite;
    private readonly Vector3 AvatarPosIn = new Vector3(-760f, -660f);
    private readonly Vector3 AvatarPosOut = new Vector3(-1500f, -660f);
    private ParsedLine parsedLine;

    public static bool DisclaimerShown { get; set; }

    /// <summary>
    /// Seconds the mouse has been held; reaching SkipDuration closes the dialog.
    /// </summary>
    private float cntSkip;
    private const float SkipDuration = 1.5f;

    public static Dialog Instance { get; private set; }

    /// <summary>
    /// NpcId parsed from the npc string in Begin; it picks the skin, the boss idle and the
    /// SoulMerc2 dash rule.
    /// </summary>
    private NpcId npcIdTemp;

    private SGAnimation anim;

    private LootManager lootManager;

    private EscapeMenu escapeMenu;

    private Pointer pointer;

    [Inject]
    private void Init(LootManager lootManager, EscapeMenu escapeMenu, Pointer pointer)
    {
        this.lootManager = lootManager;
        this.escapeMenu = escapeMenu;
        this.pointer = pointer;
        // Awake runs here as well as from Unity, and each run makes a new empty queue and disables
        // the element.
        Awake();

        pointer.Set(Rect, new Vector2(630f, -480f), Vector2.one * 80f);
    }

    protected override void Awake()
    {
        base.Awake();
        titleLoc = title.GetComponent<Localize>();
        queuedDialog = new List<QueuedDialog>();
        Disable();
    }

    public void Begin(string npcId, string dialogId, float delay = 0f, SGAnimation externalAnim = null, float maskAlpha = 0.5f,
                      bool useNpcInId = true, bool npcAvatarConnected = true, List<string> manualLines = null)
    {
        pointer.Disable();
        if (Running)
        {
            // manualLines is not stored in the queue, so a queued dialog reads its lines from
            // localisation when it is replayed.
            queuedDialog.Add(new QueuedDialog(npcId, dialogId, delay, externalAnim, useNpcInId, maskAlpha, npcAvatarConnected));
            return;
        }

        DialogId = dialogId;
        if (manualLines == null)
        {
            lines = GetLines(npcId, dialogId, useNpcInId);
        }
        else
        {
            lines = new List<string>(manualLines);
        }

        // Stops the out tweens of a Close that is still running. killTweens below also kills the
        // frame slide, so complete never fires for the old dialog.
        DOTween.Kill(TweenClosing);
        closing = false;

        Enable();
        Canvas.worldCamera = Camera.main;
        killTweens();
        reset();

        // Drops the hide-on-empty-loot handler that complete may have added, so the box is not
        // hidden while this dialog shows.
        lootManager.PoolEmpty -= Disable;
        // Enabling the component lets LateUpdate handle input.
        enabled = true;
        Running = true;

        if (npcAvatarConnected)
        {
            if (externalAnim != null)
            {
                // An external animation replaces the built-in avatar, which is hidden; no skin or
                // idle is applied to it.
                anim = externalAnim;
                internalAnim.gameObject.SetActive(false);
            }
            else
            {
                npcIdTemp = NpcId.None;
                Enum.TryParse(npcId, out npcIdTemp); // town npcs (Sailor, Barman...) are no NpcId: None
                anim = internalAnim;
                anim.gameObject.SetActive(true);
                // NPCs that parse to NpcId.None load their skeleton by the raw id string; the
                // others load it by the parsed NpcId.
                anim.SetFromResources(npcId.Str(), "UI top", npcIdTemp == NpcId.None ? ResourcePath.GetSkeleton(npcId) : ResourcePath.GetSkeleton(npcIdTemp), internalAnim.transform, true);
                anim.transform.localPosition = AvatarPosOut;
                anim.DefaultMix = 0.25f;
                var npcData = NpcSkinData.Get(npcIdTemp);
                if (npcData != null)
                {
                    if (npcData is SoulSkin)
                    {
                        (npcData as SoulSkin).ShowMainWeapons(anim);
                    }
                    else
                    {
                        if (anim.HasSlot("Crown"))
                        {
                            // The Crown slot is shown only when the id contains Boss and is hidden
                            // otherwise.
                            anim.SetAlphaSlots(npcId.Contains("Boss") ? 1 : 0, "Crown");
                        }
                        npcData.Apply(anim);
                    }
                }
                idle();
            }

        }
        else
        {
            internalAnim.gameObject.SetActive(false);
        }

        float duration = 0.5f;
        // After delay, over 0.5 seconds, the frame slides up from 150 below to its original y, the
        // mask fades from clear black to maskAlpha and the avatar moves from x -1500 to -760. The
        // title fades in 0.36 seconds later.
        frame.Rect.SetAnchoredPosY(-150f);
        mask.color = SGColors.BlackAlpha0;
        mask.DOColor(new Color(0f, 0f, 0f, maskAlpha), duration).SetDelay(delay);
        frame.Rect.DOAnchorPosY(frame.Display.AnchoredPosOrigin.y, duration).SetDelay(delay).SetEase(UIAnimation.EaseSmooth);
        internalAnim.transform.DOLocalMove(AvatarPosIn, duration).SetDelay(delay).SetEase(UIAnimation.EaseDiscreet);

        title.color = titleFrame.Image.color = title.color.SetAlpha(0f);
        title.DOFade(1f, duration).SetDelay(delay + 0.36f);
        titleFrame.Image.DOFade(1f, duration).SetDelay(delay + 0.36f);

        lineComplete = false;

        cntSkip = 0f;

        titleLoc.SetTerm(NpcHelper.GetNameTerm(npcId));

        // writeNextLine raises this to 0 for the first line, which starts at delay + 0.5 seconds,
        // when the intro tweens end.
        lineIndex = -1;
        DOVirtual.DelayedCall(delay + duration, writeNextLine).SetId(TweenDelayedCall);
    }

    /// <summary>
    /// Barman and SoulMerc2 are NpcTownId values too, but the checks before the scan send them to
    /// DialogHops and DialogMerc. Ids that match nothing use DialogEnemy.
    /// </summary>
    private string googleSheetTab(string npcId)
    {
        if (npcId == NpcTownId.Barman.Str())
        {
            return "DialogHops";
        }
        if (npcId.StartsWith("SoulMerc"))
        {
            return "DialogMerc";
        }

        foreach (var npc in SGUtils.EnumToArray<NpcTownId>())
        {
            if (npc.Str() == npcId)
            {
                return "DialogNpcTown";
            }
        }
        return "DialogEnemy";
    }

    public List<string> GetLines(string npcId, string dialogId, bool useNpcInId)
    {
        List<string> list = new List<string>();
        // For npc Barman, dialog Chat and useNpcInId true the term is DialogHops/Barman/Chat;
        // without the npc part it is DialogHops/Chat.
        string term = googleSheetTab(npcId) + "/" + (useNpcInId ? npcId + "/" : string.Empty) + dialogId;
        string line = Loc.Get(term);
        // The localisation answers a term it lacks with the term itself: then the numbered terms are read (none: no lines).
        if (line != null && line != term)
        {
            list.Add(line);
        }
        else
        {
            // Reads from -1 upward and stops at the first missing term, so a gap ends the list and
            // at most 99 lines are read.
            for (int i = 1; i < 100; i++)
            {
                line = Loc.Get(term + "-" + i);
                if (line != null && line != term + "-" + i)
                {
                    list.Add(line);
                }
                else
                {
                    break;
                }
            }
        }
        return list;
    }

    public void Close()
    {
        if (Running)
        {
            // Running clears at once, so a Begin during the out tween starts straight away instead
            // of queuing.
            enabled = false;
            Running = false;
            closing = true;
            // Any loot still out is collected before the box leaves.
            lootManager.ForceCollectAll();
            killTweens();

            pointer.PopOut();

            float duration = 0.4f;
            mask.DOColor(SGColors.BlackAlpha0, duration).SetId(TweenClosing);
            internalAnim.transform.DOLocalMoveX(-1500f, duration).SetEase(Ease.InOutSine).SetId(TweenClosing);
            // Only the frame slide calls complete; the mask and avatar tweens carry the
            // TweenClosing id instead.
            frame.Rect.DOAnchorPosY(-150f, duration).SetEase(Ease.OutSine).OnComplete(complete);
        }
    }

    private void complete()
    {
        enabled = false;
        Running = false;

        // While loot remains in the pool the element stays shown and hides itself on PoolEmpty;
        // removing the handler first keeps a single subscription.
        if (lootSpawner.IsEmpty)
        {
            Disable();
        }
        else
        {
            lootManager.PoolEmpty -= Disable;
            lootManager.PoolEmpty += Disable;
        }

        // Completed is raised only when the queue is empty, so listeners wait until every queued
        // dialog has run.
        if (queuedDialog.Count > 0)
        {
            var data = queuedDialog[0];
            queuedDialog.RemoveAt(0);
            Begin(data.npcId, data.dialogId, data.delay, data.anim, data.maskAlpha, data.useNpcInId, data.showNpcAvatar);
        }
        else if (Completed != null)
        {
            Completed();
        }
    }

    private void idle()
    {
        // Tries idle, idle1, idleFight and idleFight_Phase1 in turn; the final fallback is not
        // checked with HasAnim and depends only on whether the NPC is GoblinBoss.
        string idAnim = anim.HasAnim("idle") ? "idle" :
            (anim.HasAnim("idle" + 1) ? "idle" + 1 :
                (anim.HasAnim("idleFight") ? "idleFight" :
                    (anim.HasAnim("idleFight_Phase1") ? "idleFight_Phase1" :
                        (npcIdTemp == NpcId.GoblinBoss ? "idleFight_Boss" : "idleFight_Default"))));
        if (anim)
        {
            anim.Play(idAnim);
        }
    }

    private void killTweens()
    {
        // Kills by id and by each target, covering the intro, typing and shake tweens whether the
        // animation is internal or external.
        DOTween.Kill(TweenDelayedCall);
        if (anim)
        {
            DOTween.Kill(anim.transform);
        }
        if (frame)
        {
            DOTween.Kill(frame.Rect);
        }
        if (mask)
        {
            DOTween.Kill(mask);
        }
        if (title)
        {
            DOTween.Kill(title);
            DOTween.Kill(titleFrame);
            DOTween.Kill(title.transform);
        }
        if (content)
        {
            DOTween.Kill(content);
            DOTween.Kill(content.transform);
        }
        if (content.Text)
        {
            DOTween.Kill(content.Text);
            DOTween.Kill(content.Text.transform);
        }
    }

    public void Loot(List<Loot> objects, float lootScaleCoef = 1f, BouncingObject.RotationMode rotation = BouncingObject.RotationMode.Initial)
    {
        // Loot appears 2.5 world units right of and 6.5 above the camera's bottom-left corner.
        lootSpawner.Spawn(objects, SGExtCameraOrtho.BottomLeft(Camera.main) + Vector2.up * 6.5f + Vector2.right * 2.5f, lootScaleCoef);
        for (int i = 0; i < objects.Count; i++)
        {
            objects[i].BouncingObject.RotationResult = rotation;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        killTweens();
        if (lootManager)
        {
            lootManager.PoolEmpty -= Disable;
        }
    }

    private void LateUpdate()
    {
        bool skip = false;
        // Holding during a tutorial never counts. At 60 frames per second, 90 held frames reach
        // the 1.5-second limit.
        if (!Tutorial.Running && Input.GetMouseButton(0))
        {
            cntSkip += Time.deltaTime;
            if (cntSkip >= SkipDuration)
            {
                skip = true;
            }
        }
        else
        {
            cntSkip = 0f;
        }

        if (skip)
        {
            Close();
        }
        if (Input.GetMouseButtonDown(0))
        {
            // Clicks are ignored while a popup, the escape menu or its blur is showing.
            if (!Popup.Running && !escapeMenu.Menu.Visible && !escapeMenu.BlurEffect.Enabled)
            {
                if (lineIndex != -1)
                {
                    if (!lineComplete)
                    {
                        // Killing the typing tween does not run its OnComplete, so the full line
                        // is set and lineComplete is marked here.
                        DOTween.Kill(content.Text);
                        content.Text.text = currLine;
                        lineComplete = true;
                    }
                    else
                    {
                        writeNextLine();
                    }
                }
            }
        }

        // The continue pointer shows only while a line is complete.
        if (lineComplete && !pointer.Visible)
        {
            pointer.PopIn();
        }
        if (!lineComplete && pointer.Visible)
        {
            pointer.PopOut();
        }
    }

    private void reset()
    {
        content.Text.text = string.Empty;
        content.Display.Reset();
        frame.Display.Reset();
        frame.Rect.rotation = Maths.Angle2D();
    }

    private void updateText()
    {
        // Runs as the typing tween's update callback. A paused tween adds no characters, so each
        // punctuation mark causes only one pause.
        if (prevText != content.Text.text)
        {
            prevText = content.Text.text;
            // Shouted lines never pause at punctuation.
            if (parsedLine.Emotion != EmotionId.Shout)
            {
                foreach (KeyValuePair<string, float> punct in EmotionData.PunctuationDuration)
                {
                    if (content.Text.text.EndsWith(punct.Key))
                    {
                        // A trailing dash pauses only for SoulMerc2, which also plays its own
                        // sound and shakes the frame.
                        if (punct.Key == "-" && npcIdTemp != NpcId.SoulMerc2)
                        {
                            continue;
                        }


                        if (punct.Key == "-")
                        {
                            Sfx.Play("DialogTypeDeclaim");
                            frame.Rect.DOShakePosition(0.1f, 4f, 10, 90f, false, true);
                        }

                        tweenWrite.Pause();
                        // Resumes typing after the punctuation's duration; this call shares
                        // TweenDelayedCall, so killTweens cancels it.
                        DOVirtual.DelayedCall(punct.Value, () => tweenWrite.Play()).SetId(TweenDelayedCall);
                    }
                }
            }
            // Each new character that is not a space plays the neutral typing sound, plus the
            // emotion's own sound when that differs.
            if (!content.Text.text.EndsWith(" "))
            {
                Sfx.Play("DialogTypeNeutral");
                if (emotionData.SfxType != "DialogTypeNeutral")
                {
                    Sfx.Play(emotionData.SfxType);
                }
            }
        }
    }

    private void writeNextLine()
    {
        lineComplete = false;

        // Stops the previous line's typing and shakes before anything else.
        DOTween.Kill(content.transform);
        DOTween.Kill(content.Text);
        DOTween.Kill(frame.Rect);

        // When no lines are left, including an empty list on the first call, the dialog closes
        // unless it is already closing.
        if (lineIndex < lines.Count - 1)
        {
            reset();
            lineIndex++;
            currLine = lines[lineIndex];
            if (Write != null)
            {
                // Raised with the new index before the line is parsed.
                Write(lineIndex);
            }
            parsedLine = DialogParser.ParseLine(currLine);
            currLine = parsedLine.Line;
            emotionData = EmotionData.Get(parsedLine.Emotion);

            content.Text.fontSize = emotionData.Size;
            content.Text.fontStyle = emotionData.Style;
            content.Text.resizeTextForBestFit = emotionData.BestFit;
            content.Text.alignment = emotionData.Alignement;

            // Typing time is character count times TimePerChar, so 40 characters at 0.03 would
            // take 1.2 seconds. Rich-text tags are written whole.
            tweenWrite = content.Text.DOText(currLine, currLine.Length * emotionData.TimePerChar, true).SetEase(emotionData.TextEase)
                .OnComplete(() =>
                            {
                                lineComplete = true;
                            })
                .OnUpdate(updateText);

            Sfx.Play(emotionData.SfxStart);

            if (anim && anim.HasAnim("talk"))
            {
                // Plays the talk animation that TryId picks from the emotion-specific name or
                // plain talk, passing idle as the follow-up.
                anim.Play(anim.TryId("talk" + parsedLine.Emotion, "talk"), false, idle);
            }

            ShakePos frameShake = emotionData.FrameShake;
            ShakePos textShake = emotionData.TextShake;
            if (textShake != null)
            {
                content.Rect.DOShakePosition(textShake.duration, textShake.strength, textShake.vibrato, textShake.randomness, false, textShake.fadeOut);
            }
            if (frameShake != null)
            {
                frame.Rect.DOShakePosition(frameShake.duration, frameShake.strength, frameShake.vibrato, frameShake.randomness, false, frameShake.fadeOut);
            }
            else
            {
                // Without a frame shake, the frame pulses to 1.02 scale and back over 0.2 seconds.
                frame.Rect.DOScale(1.02f, 0.1f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutCubic);
            }
        }
        else if (!closing)
        {
            Close();
        }
    }

    /// <summary>
    /// Holds Begin's arguments for a later replay. The constructor takes useNpcInId before
    /// maskAlpha, an order that differs from Begin's, and showNpcAvatar is passed back as
    /// npcAvatarConnected.
    /// </summary>
    private class QueuedDialog
    {
        public readonly string npcId;
        public readonly string dialogId;
        public readonly float delay;
        public readonly SGAnimation anim;
        public readonly bool useNpcInId;
        public readonly float maskAlpha;
        public readonly bool showNpcAvatar;

        public QueuedDialog(string npcId, string dialogId, float delay, SGAnimation anim, bool useNpcInId, float maskAlpha, bool showNpcAvatar)
        {
            this.npcId = npcId;
            this.dialogId = dialogId;
            this.delay = delay;
            this.anim = anim;
            this.useNpcInId = useNpcInId;
            this.maskAlpha = maskAlpha;
            this.showNpcAvatar = showNpcAvatar;
        }
    }
}
