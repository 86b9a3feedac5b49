/*
 * Maps an attachment id, made of a part name joined to a set value, to the offset and rotation
 * used to place that piece's icon. The table is built on the first Get call with one entry per
 * part per SetId value. It is then kept in a static dictionary. Callers apply the returned Offset
 * and Rotation to an icon's transform.
 */
using System.Collections.Generic;
using UnityEngine;
using TorsaRen;

public static class EquipmentIconData
{
    public const float DaggerOffset = 40;
    public const float InventoryScale = 0.35f;
    /// <summary>
    /// Keys are the part name followed by the set's string form. The table stays null until the
    /// first Get call.
    /// </summary>
    static Dictionary<string, EquipmentIconDataStru> list;

    static void init()
    {
        list = new Dictionary<string, EquipmentIconDataStru>();

        // Each part gets its own key for every SetId, so the table holds twenty entries per set.
        foreach (SetId set in SGUtils.EnumToArray<SetId>())
        {
            
            list.Add("Helmet"     + set, new EquipmentIconDataStru(-9, 5, 12f));
            list.Add("Shoulder1"  + set, new EquipmentIconDataStru(-14, -9));
            list.Add("Shoulder2"  + set, new EquipmentIconDataStru(27, 10));
            list.Add("Body"       + set, new EquipmentIconDataStru(-6, 2));
            list.Add("Hand1"      + set, new EquipmentIconDataStru(-18, -9, 45f));
            list.Add("Hand2"      + set, new EquipmentIconDataStru(12, 9, 10f));
            list.Add("Foot1"      + set, new EquipmentIconDataStru(-9, -11));
            list.Add("Foot2"      + set, new EquipmentIconDataStru(14, 12));
            list.Add("Shield"     + set, new EquipmentIconDataStru(-20, -13, 11));
            list.Add("Sword"      + set, new EquipmentIconDataStru(7, 51, -12f));
            list.Add("Blunt"      + set, new EquipmentIconDataStru(-12, -40,-10f));
            list.Add("Spear"      + set, new EquipmentIconDataStru(-26, -86,-13.9f));
            list.Add("Daggers"    + set, new EquipmentIconDataStru(-15, 15, -15f));
            // String concatenation runs left to right, so this key is "Daggers2" followed by the
            // set. This entry is the second dagger of the pair.
            list.Add("Daggers"    + 2 + set, new EquipmentIconDataStru(16, 13, -200f));
            list.Add("Great"      + set, new EquipmentIconDataStru(9, 53, -15.6f));
            list.Add("Staff"      + set, new EquipmentIconDataStru(-9, -53,-8.2f));
            list.Add("Bow"        + set, new EquipmentIconDataStru(-16, -6));
            // These three parts keep a zero offset and no rotation.
            list.Add("Throw"      + set, new EquipmentIconDataStru(0, 0));
            list.Add("RingA"      + set, new EquipmentIconDataStru(0, 0));
            list.Add("RingB"      + set, new EquipmentIconDataStru(0, 0));
        }
    }

    /// <summary>
    /// Throws KeyNotFoundException from the indexer when the id has no entry.
    /// </summary>
    public static EquipmentIconDataStru Get(string attachmentId)
    {
        if (list == null)
        {
            init();
        }

        list.DebugCheckKey(attachmentId);
        return list[attachmentId];
    }
}

public class EquipmentIconDataStru
{
    public EquipmentIconDataStru(int offsetX, int offsetY, float rotation = 0.0f)
    {
        // The two-argument Vector3 constructor leaves z at 0.
        Offset = new Vector3(offsetX, offsetY);
        Rotation = rotation;
    }

    public Vector3 Offset
    {
        get;
        set;
    }

    public float Rotation
    {
        get;
        set;
    }
}
