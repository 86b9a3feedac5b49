/*
 * Maps each NpcId to an SGSkin and hands those skins out on request, building the whole table
 * lazily the first time Get finds the static data dictionary null. Ordinary NPCs get a skin whose
 * slot names come from the CreatureSkinnable table, keyed by the NPC's radical, with every slot
 * bound to the attachment name NpcHelper returns for that id. Each soul NPC instead gets a
 * hand-configured AnimationSpine.SoulSkin built through chained armor, face, hair and weapon
 * setters. IsSkinnable answers from CreatureSkinnable alone, and a debug-only pass at the end of
 * initialize logs any "Soul" identifier left without an entry.
 */
using UnityEngine;
using System.Collections.Generic;
using TorsaRen;
using TorsaRen.Animation;

/// <summary>
/// Only static members are declared, so one table is shared by every caller and nothing here is
/// per-instance.
/// </summary>
public class NpcSkinData {

    /// <summary>
    /// Null until the first Get call runs initialize. Afterwards it holds one entry per NpcId that
    /// is neither None nor a soul, plus one entry per soul listed in initialize. Callers go through
    /// Get, which turns a missing key into null.
    /// </summary>
    static Dictionary<NpcId,SGSkin> data;
    /// <summary>
    /// Fills data in two stages: a generated pass over every NpcId, then one hand-written block per
    /// soul. Every store uses the indexer, which overwrites rather than throws, so if an id were
    /// assigned twice the later value would stand.
    /// </summary>
    static void initialize()
    {
        // A fresh dictionary is assigned before filling. Calling initialize again therefore
        // discards the previous table, and every skin is rebuilt as a new object.
        data = new Dictionary<NpcId, SGSkin>();
        // SGUtils.EnumToArray supplies the NpcId values. Each one except None and the souls gets
        // its own SGSkin, even when its radical has no slot list, so after initialization Get
        // never returns null for such ids.
        foreach (NpcId id in SGUtils.EnumToArray<NpcId>())
        {
            // Souls are skipped here because they receive hand-built SoulSkin entries below. None
            // gets no skin at all, so Get(NpcId.None) returns null.
            if (id == NpcId.None || NpcHelper.IsSoul(id))
                continue;
            data[id] = new SGSkin();
            // The radical is the key into CreatureSkinnable. Ids sharing a radical get the same
            // slot names, but each still gets its own SGSkin object.
            string radical = NpcHelper.GetRadical(id);
            // A radical missing from the table leaves the skin with no slots, and so does a listed
            // radical with an empty array, such as "Bat". For a "Fox" radical the inner loop adds
            // eight slots, Head through Ear2. Each slot gets the attachment name from
            // NpcHelper.GetSkinAttachment(id), asked once per slot for the same id, and an empty
            // third argument.
            if (CreatureSkinnable.ContainsKey(radical))
                foreach (string slot in CreatureSkinnable[radical])
                    data[id].AddSlot(slot, NpcHelper.GetSkinAttachment(id), string.Empty);
        }
        // Each soul entry is a new AnimationSpine.SoulSkin configured by chained setters and
        // stored under its NpcId. Because the chain's final result is stored in an SGSkin-typed
        // dictionary, the last setter's return value must be assignable to SGSkin. SetFace takes
        // eyes, accessory, tattoo and mouth; SetHair takes style, color and beard; SetWeapon takes
        // three weapon names and a flag.
        data[NpcId.SoulAnticBlunt] = new AnimationSpine.SoulSkin()
            .SetArmor(SetId.Antic, false)
            .SetFace(AnimationSpine.Eyes.Normal, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.None)
            .SetHair(AnimationSpine.Hair.None, HairColor.Blond1, AnimationSpine.Beard.None)
            .SetWeapon("BluntAntic", string.Empty, "ThrowAntic", false);
        // Across all soul entries, SetWeapon's second name is either empty or a "Bow" name, and
        // its third is either empty or a "Throw" name. Here only the second position is filled.
        data[NpcId.SoulAnticBow] = new AnimationSpine.SoulSkin()
            .SetArmor(SetId.Antic, false)
            .SetFace(AnimationSpine.Eyes.Normal, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.None)
            .SetHair(AnimationSpine.Hair.None, HairColor.Blond1, AnimationSpine.Beard.None)
            .SetWeapon(string.Empty, "BowAntic", string.Empty, true);
        data[NpcId.SoulAnticGreat] = new AnimationSpine.SoulSkin()
            .SetArmor(SetId.Antic, false)
            .SetFace(AnimationSpine.Eyes.Normal, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.None)
            .SetHair(AnimationSpine.Hair.None, HairColor.Blond1, AnimationSpine.Beard.None)
            .SetWeapon("GreatAntic", string.Empty, string.Empty, false);
        data[NpcId.SoulAnticStaff] = new AnimationSpine.SoulSkin()
            .SetArmor(SetId.Antic, false)
            .SetFace(AnimationSpine.Eyes.Normal, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.None)
            .SetHair(AnimationSpine.Hair.None, HairColor.Blond1, AnimationSpine.Beard.None)
            .SetWeapon("StaffAntic", string.Empty, string.Empty, false);
        // The Bone entries fill all three weapon name positions, whereas each Antic entry above
        // fills at most two.
        data[NpcId.SoulBoneSpear] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Bone, false)
        .SetFace(AnimationSpine.Eyes.Normal, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.None)
        .SetHair(AnimationSpine.Hair.None, HairColor.Blond1, AnimationSpine.Beard.None)
        .SetWeapon("SpearBone", "BowBone", "ThrowBone", false);
        data[NpcId.SoulBoneGreat] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Bone, false)
        .SetFace(AnimationSpine.Eyes.Normal, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.None)
        .SetHair(AnimationSpine.Hair.None, HairColor.Blond1, AnimationSpine.Beard.None)
        .SetWeapon("GreatBone", "BowBone", "ThrowBone", false);
        data[NpcId.SoulBoneStaff] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Bone, false)
        .SetFace(AnimationSpine.Eyes.Normal, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.None)
        .SetHair(AnimationSpine.Hair.None, HairColor.Blond1, AnimationSpine.Beard.None)
        .SetWeapon("StaffBone", "BowBone", "ThrowBone", false);
        // From this entry on, SetWeapon comes before SetFace and SetHair; both orders appear in
        // this method. Each setter's result receives the next call, so whatever SetArmor returns
        // must itself expose SetWeapon, SetFace and SetHair.
        data[NpcId.SoulBronzeDaggers] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Bronze, true)
        .SetWeapon("DaggersBronze", string.Empty, string.Empty, false)
        .SetFace(AnimationSpine.Eyes.GirlNormal, AnimationSpine.Accesory.HeadRope, AnimationSpine.Tattoo.Scar, AnimationSpine.Mouth.Full)
        .SetHair(AnimationSpine.Hair.LongBraded, HairColor.Black, AnimationSpine.Beard.None);
        data[NpcId.SoulBronzeStaff] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Bronze, true)
        .SetWeapon("StaffBronze", string.Empty, string.Empty, false)
        .SetFace(AnimationSpine.Eyes.GirlSimple, AnimationSpine.Accesory.HeadRope, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.Full)
        .SetHair(AnimationSpine.Hair.Long2, HairColor.Black, AnimationSpine.Beard.None);
        data[NpcId.SoulBronzeRanger] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Bronze, true)
        .SetWeapon(string.Empty, "BowBronze", "ThrowBronze", true)
        .SetFace(AnimationSpine.Eyes.GirlSimple, AnimationSpine.Accesory.HeadRope, AnimationSpine.Tattoo.ScarMulti, AnimationSpine.Mouth.Full)
        .SetHair(AnimationSpine.Hair.LongPony2, HairColor.Black, AnimationSpine.Beard.None);
        data[NpcId.SoulBronzeSpear] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Bronze, false)
        .SetWeapon("SpearBronze", string.Empty, string.Empty, false)
        .SetFace(AnimationSpine.Eyes.GirlSimple, AnimationSpine.Accesory.HeadRope, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.Full)
        .SetHair(AnimationSpine.Hair.Long, HairColor.Black, AnimationSpine.Beard.None);
        // SoulMageBlueFire wears MageBlue armor but takes "StaffBronze", so weapon names are
        // chosen per entry and are not derived from the armor set.
        data[NpcId.SoulMageBlueFire] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.MageBlue, false)
        .SetWeapon("StaffBronze", string.Empty, string.Empty, false)
        .SetFace(AnimationSpine.Eyes.GirlNormal, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.None)
        .SetHair(AnimationSpine.Hair.None, HairColor.Blond1, AnimationSpine.Beard.None);
        data[NpcId.SoulMageBlueThunder] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.MageBlue, false)
        .SetWeapon("StaffMageBlue", string.Empty, string.Empty, false)
        .SetFace(AnimationSpine.Eyes.Weary, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.None)
        .SetHair(AnimationSpine.Hair.None, HairColor.Blond1, AnimationSpine.Beard.None);
        data[NpcId.SoulMageBlueSupport] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.MageBlue, false)
        .SetWeapon("SwordMageBlue", string.Empty, string.Empty, false)
        .SetFace(AnimationSpine.Eyes.GirlBig, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.None)
        .SetHair(AnimationSpine.Hair.None, HairColor.Blond1, AnimationSpine.Beard.None);
        data[NpcId.SoulMageDarkDaggers] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.MageDark, false)
        .SetWeapon("DaggersMageDark", "BowMageDark", "ThrowMageDark", false)
        .SetFace(AnimationSpine.Eyes.Weary, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.None)
        .SetHair(AnimationSpine.Hair.None, HairColor.Blond1, AnimationSpine.Beard.None);
        data[NpcId.SoulMageDarkGreat] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.MageDark, false)
        .SetWeapon("GreatMageDark", "BowMageDark", "ThrowMageDark", false)
        .SetFace(AnimationSpine.Eyes.Weary, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.None)
        .SetHair(AnimationSpine.Hair.None, HairColor.Blond1, AnimationSpine.Beard.None);
        data[NpcId.SoulMageDarkSword] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.MageDark, false)
        .SetWeapon("SwordMageDark", "BowMageDark", "ThrowMageDark", false)
        .SetFace(AnimationSpine.Eyes.Weary, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.None)
        .SetHair(AnimationSpine.Hair.None, HairColor.Blond1, AnimationSpine.Beard.None);
        data[NpcId.SoulMageDarkSpear] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.MageDark, false)
        .SetWeapon("SpearMageDark", "BowMageDark", "ThrowMageDark", false)
        .SetFace(AnimationSpine.Eyes.Weary, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.None)
        .SetHair(AnimationSpine.Hair.None, HairColor.Blond1, AnimationSpine.Beard.None);
        // This SetArmor overload takes six SetId values before the flag, so one soul can mix sets.
        // SoulOrderBow, for example, passes four Leather followed by two Basic, while the
        // single-set calls above pass one SetId for the whole call.
        data[NpcId.SoulOrderBow] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Leather, SetId.Leather, SetId.Leather, SetId.Leather, SetId.Basic, SetId.Basic, false)
        .SetWeapon("SwordIron", "BowIron", string.Empty, true)
        .SetFace(AnimationSpine.Eyes.Bad, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.Scar, AnimationSpine.Mouth.None)
        .SetHair(AnimationSpine.Hair.Bowl, HairColor.Blond2, AnimationSpine.Beard.None);
        data[NpcId.SoulOrderCleric] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Basic, SetId.Iron, SetId.Iron, SetId.Basic, SetId.Iron, SetId.Iron, true)
        .SetWeapon("BluntLeather", string.Empty, string.Empty, false)
        .SetFace(AnimationSpine.Eyes.Small, AnimationSpine.Accesory.HeadRope, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.None)
        .SetHair(AnimationSpine.Hair.Bowl, HairColor.Blond2, AnimationSpine.Beard.None);
        data[NpcId.SoulOrderKnight] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Iron, false)
        .SetWeapon("SwordIron", string.Empty, string.Empty, false)
        .SetFace(AnimationSpine.Eyes.Normal, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.None)
        .SetHair(AnimationSpine.Hair.None, HairColor.Blond1, AnimationSpine.Beard.None);
        data[NpcId.SoulOrderPriest] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Basic, SetId.MageBlue, SetId.Basic, SetId.Basic, SetId.Basic, SetId.Basic, true)
        .SetWeapon("StaffAntic", string.Empty, string.Empty, false)
        .SetFace(AnimationSpine.Eyes.Small, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.None)
        .SetHair(AnimationSpine.Hair.Old, HairColor.Grey1, AnimationSpine.Beard.Full);
        data[NpcId.SoulOrderHighPriest] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Basic, SetId.MageBlue, SetId.MageBlue, SetId.Iron, SetId.Basic, SetId.Basic, true)
        .SetWeapon("StaffIron", string.Empty, string.Empty, false)
        .SetFace(AnimationSpine.Eyes.Small, AnimationSpine.Accesory.HeadRope, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.None)
        .SetHair(AnimationSpine.Hair.Old, HairColor.White, AnimationSpine.Beard.Full);
        data[NpcId.SoulOrderSquire] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Basic, SetId.Basic, SetId.Leather, SetId.Leather, SetId.Basic, SetId.Basic, true)
        .SetWeapon("SwordBasic", string.Empty, "ThrowBasic", false)
        .SetFace(AnimationSpine.Eyes.Sad, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.None)
        .SetHair(AnimationSpine.Hair.Bowl, HairColor.Brown1, AnimationSpine.Beard.None);
        data[NpcId.SoulPirateBlunt] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Pirate, true)
        .SetWeapon("BluntPirate", string.Empty, string.Empty, false)
        .SetFace(AnimationSpine.Eyes.GirlBig, AnimationSpine.Accesory.EyePatch, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.Full)
        .SetHair(AnimationSpine.Hair.Long, HairColor.Brown1, AnimationSpine.Beard.None);
        data[NpcId.SoulPirateBoss] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Pirate, false)
        .SetWeapon("GreatPirate", "BowPirate", string.Empty, false)
        .SetFace(AnimationSpine.Eyes.GirlNormal, AnimationSpine.Accesory.EyePatch, AnimationSpine.Tattoo.ScarMulti, AnimationSpine.Mouth.Full)
        .SetHair(AnimationSpine.Hair.Emo, HairColor.Black, AnimationSpine.Beard.None);
        data[NpcId.SoulPirateBow] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Pirate, SetId.Pirate, SetId.Pirate, SetId.Pirate, SetId.Pirate, SetId.Basic, false)
        .SetWeapon(string.Empty, "BowPirate", string.Empty, true)
        .SetFace(AnimationSpine.Eyes.Bad, AnimationSpine.Accesory.EyePatch, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.Full)
        .SetHair(AnimationSpine.Hair.None, HairColor.Blond1, AnimationSpine.Beard.None);
        data[NpcId.SoulPirateDaggers] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Pirate, false)
        .SetWeapon("DaggersPirate", string.Empty, string.Empty, false)
        .SetFace(AnimationSpine.Eyes.GirlNormal, AnimationSpine.Accesory.HeadRope, AnimationSpine.Tattoo.ScarMetal, AnimationSpine.Mouth.Full)
        .SetHair(AnimationSpine.Hair.Tied, HairColor.Brown3, AnimationSpine.Beard.None);
        // SoulPirateIntern fills only the third weapon position, "ThrowPirate", with the first two
        // left empty.
        data[NpcId.SoulPirateIntern] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Basic, SetId.Basic, SetId.Basic, SetId.Pirate, SetId.Basic, SetId.Basic, true)
        .SetWeapon(string.Empty, string.Empty, "ThrowPirate", true)
        .SetFace(AnimationSpine.Eyes.Sad, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.None)
        .SetHair(AnimationSpine.Hair.Parting, HairColor.Brown2, AnimationSpine.Beard.None);
        data[NpcId.SoulPirateStaff] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Pirate, false)
        .SetWeapon("StaffPirate", string.Empty, string.Empty, false)
        .SetFace(AnimationSpine.Eyes.GirlSimple, AnimationSpine.Accesory.Glasses, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.Full)
        .SetHair(AnimationSpine.Hair.None, HairColor.Blond1, AnimationSpine.Beard.None);
        data[NpcId.SoulPirateSpear] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Pirate, true)
        .SetWeapon("SpearPirate", string.Empty, string.Empty, false)
        .SetFace(AnimationSpine.Eyes.Weary, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.Scar, AnimationSpine.Mouth.None)
        .SetHair(AnimationSpine.Hair.Tied, HairColor.Brown4, AnimationSpine.Beard.Chinese);
        data[NpcId.SoulPirateSword] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Pirate, false)
        .SetWeapon("SwordPirate", string.Empty, string.Empty, false)
        .SetFace(AnimationSpine.Eyes.Small, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.Full)
        .SetHair(AnimationSpine.Hair.None, HairColor.Brown1, AnimationSpine.Beard.Side);
        data[NpcId.SoulRogueDaggers] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Leather, true)
        .SetWeapon("DaggersIron", string.Empty, string.Empty, false)
        .SetFace(AnimationSpine.Eyes.GirlNormal, AnimationSpine.Accesory.HeadRope, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.None)
        .SetHair(AnimationSpine.Hair.Tied, HairColor.Blond2, AnimationSpine.Beard.None);
        data[NpcId.SoulRogueSword] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Leather, true)
        .SetWeapon("SwordIron", string.Empty, string.Empty, false)
        .SetFace(AnimationSpine.Eyes.GirlBig, AnimationSpine.Accesory.HeadRope, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.None)
        .SetHair(AnimationSpine.Hair.Messy, HairColor.Blond1, AnimationSpine.Beard.None);
        data[NpcId.SoulRogueThrow] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Leather, false)
        .SetWeapon("DaggersIron", string.Empty, "ThrowIron", false)
        .SetFace(AnimationSpine.Eyes.GirlBig, AnimationSpine.Accesory.HeadRope, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.None)
        .SetHair(AnimationSpine.Hair.Messy, HairColor.Brown1, AnimationSpine.Beard.None);
        data[NpcId.SoulScarletBlunt] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.RedPlate, false)
        .SetWeapon("BluntRedPlate", string.Empty, string.Empty, false)
        .SetFace(AnimationSpine.Eyes.Normal, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.None)
        .SetHair(AnimationSpine.Hair.None, HairColor.Blond1, AnimationSpine.Beard.None);
        data[NpcId.SoulScarletStaff] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.RedPlate, true)
        .SetWeapon("StaffRedPlate", string.Empty, string.Empty, false)
        .SetFace(AnimationSpine.Eyes.Big, AnimationSpine.Accesory.HeadChain, AnimationSpine.Tattoo.TattooMask, AnimationSpine.Mouth.None)
        .SetHair(AnimationSpine.Hair.Old, HairColor.Red1, AnimationSpine.Beard.Full);
        data[NpcId.SoulScarletGreat] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.RedPlate, true)
        .SetWeapon("GreatRedPlate", string.Empty, string.Empty, false)
        .SetFace(AnimationSpine.Eyes.Big, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.TattooMask, AnimationSpine.Mouth.None)
        .SetHair(AnimationSpine.Hair.PonyBald1, HairColor.Red1, AnimationSpine.Beard.Full);
        data[NpcId.SoulScarletSword] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.RedPlate, true)
        .SetWeapon("SwordRedPlate", string.Empty, string.Empty, false)
        .SetFace(AnimationSpine.Eyes.GirlBig, AnimationSpine.Accesory.HeadChain, AnimationSpine.Tattoo.Scar, AnimationSpine.Mouth.Full)
        .SetHair(AnimationSpine.Hair.Half, HairColor.Red1, AnimationSpine.Beard.None);
        data[NpcId.SoulWildlingBow] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Chitin, SetId.Leather, SetId.Leather, SetId.Chitin, SetId.Basic, SetId.Basic, true)
        .SetWeapon("SwordIron", "BowChitin", string.Empty, true)
        .SetFace(AnimationSpine.Eyes.Big, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.None)
        .SetHair(AnimationSpine.Hair.Punk2, HairColor.Red4, AnimationSpine.Beard.None);
        data[NpcId.SoulWildlingBlunt] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Chitin, true)
        .SetWeapon("BluntBasic", string.Empty, string.Empty, false)
        .SetFace(AnimationSpine.Eyes.Big, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.None)
        .SetHair(AnimationSpine.Hair.Punk1, HairColor.Red4, AnimationSpine.Beard.None);
        data[NpcId.SoulWildlingRanger] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Chitin, false)
        .SetWeapon("SwordChitin", "BowChitin", string.Empty, true)
        .SetFace(AnimationSpine.Eyes.Blind, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.None)
        .SetHair(AnimationSpine.Hair.Punk2, HairColor.Black, AnimationSpine.Beard.None);
        data[NpcId.SoulWildlingSpear] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Chitin, true)
        .SetWeapon("SpearChitin", string.Empty, string.Empty, false)
        .SetFace(AnimationSpine.Eyes.Small, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.Scar, AnimationSpine.Mouth.None)
        .SetHair(AnimationSpine.Hair.Punk2, HairColor.Red4, AnimationSpine.Beard.None);
        data[NpcId.SoulWildlingSword] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Chitin, true)
        .SetWeapon("SwordChitin", string.Empty, string.Empty, false)
        .SetFace(AnimationSpine.Eyes.Sad, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.Scar, AnimationSpine.Mouth.Full)
        .SetHair(AnimationSpine.Hair.Punk2, HairColor.Red4, AnimationSpine.Beard.None);
        // SoulBiboo, like the Bone and MageDark entries, fills all three weapon positions, here
        // from the Black set.
        data[NpcId.SoulBiboo] = new         AnimationSpine.SoulSkin()
         .SetArmor(SetId.Black, true)
         .SetWeapon("SwordBlack", "BowBlack", "ThrowBlack", false)
         .SetFace(AnimationSpine.Eyes.Normal, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.None)
         .SetHair(AnimationSpine.Hair.Messy, HairColor.Blond2, AnimationSpine.Beard.None);
        data[NpcId.SoulDave] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Basic, true)
        .SetWeapon("GreatLeather", string.Empty, "ThrowBasic", false)
        .SetFace(AnimationSpine.Eyes.Weary, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.ScarMulti, AnimationSpine.Mouth.None)
        .SetHair(AnimationSpine.Hair.PonyBald1, HairColor.Green2, AnimationSpine.Beard.Mustach);
        data[NpcId.SoulMerc1] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.Leather, SetId.Bronze, SetId.Leather, SetId.Leather, SetId.Leather, SetId.Leather, true)
        .SetWeapon("SwordIron", "BowIron", "ThrowIron", false)
        .SetFace(AnimationSpine.Eyes.GirlNormal, AnimationSpine.Accesory.HeadRope, AnimationSpine.Tattoo.Scar, AnimationSpine.Mouth.Full)
        .SetHair(AnimationSpine.Hair.Long, HairColor.Blond1, AnimationSpine.Beard.None);
        data[NpcId.SoulMerc2] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.MageBlue, false)
        .SetWeapon("StaffIron", string.Empty, string.Empty, false)
        .SetFace(AnimationSpine.Eyes.Sad, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.None)
        .SetHair(AnimationSpine.Hair.None, HairColor.Blond1, AnimationSpine.Beard.None);
        data[NpcId.SoulMerc3] = new         AnimationSpine.SoulSkin()
        .SetArmor(SetId.RedPlate, true)
        .SetWeapon("GreatBronze", string.Empty, string.Empty, false)
        .SetFace(AnimationSpine.Eyes.Blind, AnimationSpine.Accesory.None, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.Full)
        .SetHair(AnimationSpine.Hair.Punk3, HairColor.Grey2, AnimationSpine.Beard.None);
        // SoulElyne is the last hand-built entry. A new soul NpcId needs a block like these;
        // otherwise Get returns null for it and, when debugging is on, the check below reports it.
        data[NpcId.SoulElyne] = new AnimationSpine.SoulSkin()
        .SetArmor(SetId.MageDark, true)
        .SetWeapon("StaffMageDark", string.Empty, string.Empty, false)
        .SetFace(AnimationSpine.Eyes.GirlSimple, AnimationSpine.Accesory.HeadRope, AnimationSpine.Tattoo.None, AnimationSpine.Mouth.Full)
        .SetHair(AnimationSpine.Hair.Long, HairColor.Black, AnimationSpine.Beard.None);

        // The consistency check runs only when SGDebug.DebugOn is set. It only logs: it neither
        // adds the missing entry nor stops initialization.
        if (SGDebug.DebugOn)
        {
            // This pass walks System.Enum.GetValues rather than SGUtils.EnumToArray. It picks
            // souls by whether id.Str() begins with "Soul", not by NpcHelper.IsSoul.
            foreach (NpcId id in System.Enum.GetValues(typeof(NpcId)))
            {
                if (id == NpcId.None || !id.Str().StartsWith("Soul"))
                    continue;
                // The message is built from the enum value's ToString text. Each missing soul is
                // logged once per initialize call, and the table is still used as it stands.
                if (!data.ContainsKey(id))
                    Debug.LogError("Please add " + id + " into NpcSkinData.data");
            }
        }
    }
    /// <summary>
    /// Slot names per creature radical: initialize reads them to seed non-soul skins, and
    /// IsSkinnable tests membership. Its field initializer runs before any static member uses it.
    /// Keys such as "Bat", "Crab" and "Dragoon" have empty arrays, so they count as skinnable but
    /// yield no slots. The Orc entry builds "Beard"+1 and "Beard"+2 by string concatenation, giving
    /// "Beard1" and "Beard2", for fifteen slots against Goblin's sixteen. Keys use the default
    /// ordinal string comparer, so a radical must match exactly, including case.
    /// </summary>
    public static readonly Dictionary<string,string[]> CreatureSkinnable = new Dictionary<string, string[]>
    {
        {"Bat", new string[0]},
        {"Crab", new string[0]},
        {"Dragoon", new string[0]},
        {"Fox", new string[]{"Head","Body","Tail","Foot1","Foot2","Hand1","Hand2","Ear2"}},
        {"Moskito", new string[]{"Head","Wing1","Wing2","Body"}},
        {"Mole", new string[]{"Head","Body","Hand1","Hand2","Foot1","Foot2"}},
        {"Goblin",new string[]{"Head","Body","Hand1","Hand2","Shoulder1","Shoulder2",
            "Foot1","Foot2","Weapon","Shield","Hair","HairBack","Helmet","Beard",
            "Ear","Accessory"
        }},
        {"Orc",new string[]{"Head","Body","Hand1","Hand2","Shoulder1","Shoulder2",
            "Foot1","Foot2","Weapon","Shield","Hair","HairBack","Beard"+1,"Beard"+2,"BeardBack"
        }},
        {"Kobold",new string[]{"Weapon","Hair","Beard","Barrel"}},
        {"Warthug",new string[]{"Weapon","Shield","ShieldFront"}}
    };
    /// <summary>
    /// Answers from the radical alone. The result is true when NpcHelper.GetRadical(id) is a key of
    /// CreatureSkinnable, even if that key's slot list is empty, and it does not depend on whether
    /// data holds a skin for id.
    /// </summary>
    public static bool IsSkinnable(NpcId id)
    {
        if (CreatureSkinnable == null)
            initialize();
        return CreatureSkinnable.ContainsKey(NpcHelper.GetRadical(id));
    }
    /// <summary>
    /// Returns the shared SGSkin for id, building the whole table on the first call. SGSkin is a
    /// reference type, since null is returned for it, so callers receive the stored object: changes
    /// made through it are seen by every later Get for the same id.
    /// </summary>
    public static SGSkin Get(NpcId id)
    {
        // data is null only before the first build; later calls skip straight to the lookup.
        if (data == null)
            initialize();
        // A missing key yields null instead of the KeyNotFoundException the indexer would throw.
        // That covers NpcId.None and any soul without a block in initialize, so callers must check
        // for null before using the skin.
        if (data.ContainsKey(id))
            return data[id];
        return null;
    }
}
