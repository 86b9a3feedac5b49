/*
 * Lazily builds one SpritePool per icon family and looks sprites up by names built from enum
 * strings and rank numbers. Each getter owns its static pool, fills it on its first call while the
 * pool is still null, and reuses it on later calls, so nothing is loaded until a family is first
 * requested.
 */
using UnityEngine;
using TorsaRen;
using Hero;

public static class Icons
{
    private static SpritePool skills, mainStats, statsFrameRank, cards, medals, trophies, fish, fishBlur, shells;

    public static Sprite Get(int rank, ShellType shellType)
    {
        if (Icons.shells == null)
        {
            Icons.shells = new SpritePool("Sprites/Shells/");

            // Registers ranks 0 to 6 for both shell types A and B. For example, rank 3 of type B
            // is looked up as "Shell" + B's string + "3"; any other rank or shell type was never
            // added.
            for (int i = 0; i <= 6; i++)
            {
                Icons.shells.Add("Shell" + SGExtObject.Str(ShellType.A) + i);
                Icons.shells.Add("Shell" + SGExtObject.Str(ShellType.B) + i);
            }
        }

        return Icons.shells.Get("Shell" + SGExtObject.Str(shellType) + rank);
    }

    public static Sprite Get(SkillId skillId)
    {
        if (Icons.skills == null)
        {
            Icons.skills = new SpritePool("Sprites/Skills/");

            foreach (SkillId skill in SGUtils.EnumToArray<SkillId>())
                Icons.skills.Add(SGExtObject.Str(skill));
        }

        Sprite res = Icons.skills.Get(SGExtObject.Str(skillId));

        // Any skill whose lookup returns null falls back to the Omnisoul icon.
        return (res != null) ? res : Icons.skills.Get(SGExtObject.Str(SkillId.Omnisoul));
    }

    public static Sprite Get(TrophyId trophyId)
    {
        if (Icons.trophies == null)
        {
            Icons.trophies = new SpritePool("Sprites/Trophy/");

            // Lost-child trophies are skipped one by one and replaced by just the two gendered
            // sprites; ToChildGender maps the requested id to the key used for the lookup.
            foreach (TrophyId trophy in SGUtils.EnumToArray<TrophyId>())
                if (!Trophy.IsLostChild(trophy))
                    Icons.trophies.Add(SGExtObject.Str(trophy));

            Icons.trophies.Add("LostChildGirl", "LostChildBoy");
        }

        return Icons.trophies.Get(Trophy.ToChildGender(trophyId));
    }

    public static Sprite Get(Fishing.CatchId catchId, bool blurred = false)
    {
        if (Icons.fish == null)
        {
            Icons.fish = new SpritePool("Sprites/Fish/");

            foreach (Fishing.CatchId catchEntry in SGUtils.EnumToArray<Fishing.CatchId>())
                Icons.fish.Add(SGExtObject.Str(catchEntry));

            // Both fish pools are filled together, so fishBlur exists whenever fish is non-null;
            // blurred names carry a "Blur" suffix.
            Icons.fishBlur = new SpritePool("Sprites/Fish/Blur/");

            foreach (Fishing.CatchId catchEntry in SGUtils.EnumToArray<Fishing.CatchId>())
                Icons.fishBlur.Add(SGExtObject.Str(catchEntry) + "Blur");
        }

        return blurred ? Icons.fishBlur.Get(SGExtObject.Str(catchId) + "Blur") : Icons.fish.Get(SGExtObject.Str(catchId));
    }

    public static Sprite Get(MainStats statsId)
    {
        if (Icons.mainStats == null)
        {
            Icons.mainStats = new SpritePool("Sprites/StatsIcons/");

            foreach (MainStats stats in SGUtils.EnumToArray<MainStats>())
                Icons.mainStats.Add(SGExtObject.Str(stats));
        }

        return Icons.mainStats.Get(SGExtObject.Str(statsId));
    }

    public static Sprite GetStatsFrameRank(int rank)
    {
        if (Icons.statsFrameRank == null)
        {
            // Ranks 0 to 5, read from the same Sprites/Cards/ folder as GetCards but kept in a
            // separate pool.
            Icons.statsFrameRank = new SpritePool("Sprites/Cards/");

            for (int i = 0; i <= 5; i++)
                Icons.statsFrameRank.Add("StatsFrameRank" + i);
        }

        return Icons.statsFrameRank.Get("StatsFrameRank" + rank);
    }

    public static Sprite GetCards(int rank, bool lite = false)
    {
        if (Icons.cards == null)
        {
            Icons.cards = new SpritePool("Sprites/Cards/");

            for (int i = 0; i <= 5; i++)
            {
                Icons.cards.Add("CardRank" + i);
                Icons.cards.Add("CardLiteRank" + i);
            }
        }

        // For example, rank 2 with lite gives "CardLiteRank2".
        return Icons.cards.Get("Card" + (lite ? "Lite" : string.Empty) + "Rank" + rank);
    }

    public static Sprite GetMedal(string medal)
    {
        if (Icons.medals == null)
        {
            Icons.medals = new SpritePool("Sprites/Medals/");

            for (int i = 0; i <= 6; i++)
                Icons.medals.Add("Medal" + i);

            Icons.medals.Add("MedalIcon" + MedalId.Combo);
            Icons.medals.Add("MedalIcon" + MedalId.ComboStar);
            Icons.medals.Add("MedalIcon" + MedalId.Mission);
        }

        // Unlike the other getters, the caller passes the full sprite name, such as "Medal3" or
        // "MedalIcon" followed by a MedalId.
        return Icons.medals.Get(medal);
    }
}
