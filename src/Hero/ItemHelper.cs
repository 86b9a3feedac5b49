/*
 * Classifies ItemId values and maps them to localization terms and sprites. Most checks use the
 * id's string form from Str(): books, music books, quest items and rings are recognized by name
 * prefix, while consumables come from ItemData.Consumables. Sprites and the book list are built on
 * first use and then kept in static fields.
 */
using System.Collections.Generic;
using TorsaRen;
using TorsaRen.UI;
using UnityEngine;

namespace Hero
{
	public static class ItemHelper
	{
		/// <summary>
		/// Anything not in ItemData.Consumables counts as Unique, including rings and books.
		/// </summary>
		public static ItemCategory	GetCategory(ItemId	id) { return IsConsumable(id) ? ItemCategory.Consumable : ItemCategory.Unique; }
		/// <summary>
		/// Rings use the Equipment terms. Other items embed their category, so a consumable gives
		/// Items/Name/Consumable/ followed by its id.
		/// </summary>
		public static string		GetNameTerm(ItemId	id) { return IsRing(id) ? "Equipment/Name/" + id : ("Items/Name/" + GetCategory(id) + "/" + id); }
		public static string		GetDescTerm(ItemId	id) { return IsRing(id) ? "Equipment/Description/" + id : ("Items/Description/" + GetCategory(id) + "/" + id); }
		
		
		static SpritePool itemSrites;
		public static Sprite GetSprite(ItemId id)
		{
			// The pool is filled once, covering every ItemId. Books share a single Book sprite,
			// rings load from their equipment set folder, and other items load by their own name.
			if (itemSrites == null)
			{
				itemSrites = new SpritePool ("Animation/Character/Soul/Skin/Items/");
				
				foreach (var itemId in SGUtils.EnumToArray<ItemId>())
				{
					if (IsBook(itemId))
						itemSrites.Add("Book");
					else if (IsRing(itemId))
						itemSrites.Add(true, "Animation/Character/Soul/Skin/Sets/" + EquipmentHelper.GetSet(itemId.Str()) + "/", 
						               itemId.Str());
					else
						itemSrites.Add(itemId.Str());
				}
			}
			
			// Books are looked up under Book, matching how they were added above.
			return itemSrites.Get(IsBook(id) ? "Book" : id.Str());
		}
		
		static List<ItemId> books;	public static List<ItemId> Books{ get{ if (books != null) return books;  books = new List<ItemId>();  foreach(var i in SGUtils.EnumToArray<ItemId>())  if (IsBook(i)) books.Add(i);	return books;	} }
		static List<ItemId> consumables;
		
		
		public static bool IsBook(this ItemId id)			{ return id.Str().StartsWith("Book"); }
		public static bool IsConsumable(this ItemId id)		{ return ItemData.Consumables.Contains(id); }
		/// <summary>
		/// Any music book also passes IsBook, since both test the same leading text.
		/// </summary>
		public static bool IsMusic(ItemId id)			{ return id.Str().StartsWith("BookMusic"); }
		public static bool IsQuest(ItemId id)			{ return id.Str().StartsWith("Quest"); }
		public static bool IsRing(this ItemId id)			{ return id.Str().StartsWith("Ring"); }
		public static bool IsPotion(ItemId id)			{ return id == ItemId.Potion1 || id == ItemId.Potion2 || id == ItemId.Potion3; }
		
		/// <summary>
		/// Linear scan over all ItemId values, comparing each one's Str() output to the given text.
		/// </summary>
		public static bool IsItem(this string id) { foreach(var i in SGUtils.EnumToArray<ItemId>()) if (i.Str() == id) return true; return false; }
	}
}
