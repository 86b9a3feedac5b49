/*
 * Turns a raw dialog line into display text and an emotion. Input tags become upper-case input
 * names, the first emotion tag found sets the emotion and is removed, the revelation tag starts
 * music, and player-name tags are filled in from the hero's name. The steps run in this order, so
 * text inserted by a later step is not scanned by an earlier one.
 */
using System;
using UnityEngine;
using TorsaRen;
public static class DialogParser
{
    public const string TagInput = "[input]";
    public const string TagMusic = "[revelation]";
    public const string TagPlayerName = "[playerName]";
    public const string TagPlayerNameCut = "[playerNameCut]";
    public const string TagPlayerNameStretched = "[playerNameStretched]";

    public static ParsedLine ParseLine(string line)
    {
        //--INPUT

        while (line.Contains(TagInput))
        {
            // Expects the form [input][Name]: for "[input][Jump] now" the rest after the tag
            // starts "[Jump]", its first "]" is at index 5, Substring(1, 4) gives Jump, and the
            // whole "[input][Jump]" is replaced.
            string acc = line;
            int tagIndex = acc.IndexOf(TagInput);
            acc = acc.Substring(tagIndex + TagInput.Length);
            int tagEndIndex = acc.IndexOf("]");
            acc = acc.Substring(1, tagEndIndex - 1);
            line = line.Replace(TagInput + "[" + acc + "]", SGInput.GetInputName(acc).ToUpper());
        }


        //--EMOTION
        EmotionId emotion = EmotionId.Neutral;

        // Emotion tags are lower-case emotion names in brackets; only the first match in enum
        // order is used and removed, and Neutral stays when none matches.
        foreach (EmotionId emot in SGUtils.EnumToArray<EmotionId>())
        {
            string emotAnim = "[" + emot.Str().ToLower() + "]";
            if (line.Contains(emotAnim))
            {
                emotion = emot;
                line = line.Replace(emotAnim, string.Empty);
                break;
            }
        }

        //--OTHER TEXT

        if (line.Contains(TagMusic))
        {
            line = line.Replace(TagMusic, string.Empty);
            Music.Play("Revelation");
        }

        if (line.Contains(TagPlayerName))
        {
            line = line.Replace(TagPlayerName, Hero.HeroState.Name);
        }
        while (line.Contains(TagPlayerNameCut))
        {
            int len = Hero.HeroState.Name.Length;
            // Keeps the first 1 + len / 2 characters, so a 6-letter name gives 4 letters; names
            // shorter than 2 characters are kept whole.
            line = line.Replace(TagPlayerNameCut, len < 2 ? Hero.HeroState.Name : Hero.HeroState.Name.Substring(0, 1 + len / 2));
        }
        if (line.Contains(TagPlayerNameStretched))
        {
            line = line.Replace(TagPlayerNameStretched, Hero.HeroState.Name.StretchVowels());
        }

        return new ParsedLine(emotion, line);
    }
}
