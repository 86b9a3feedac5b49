/*
 * Gives each book item a display size and a cover color, and loads the matching closed-cover or
 * open-page sprite from a shared pool. Sizes come from per-book ratios that BookDataStru scales
 * between fixed width and height limits. Both sprite pools are built on first request with one
 * entry per BookColor, and later calls only look up the entry for the book's color.
 */
using Hero;
using TorsaRen;
using System.Collections.Generic;
using UnityEngine;

namespace Museum
{
    public static class BookData
    {
        public const int IntervalReduc = 12;

        /// <summary>
        /// One instance is shared by every music sheet entry, so all of them get the same size and
        /// color.
        /// </summary>
        private static readonly BookDataStru musicSheet = new BookDataStru(0.75f, 1, BookColor.Brown3);
        /// <summary>
        /// Lookups use the dictionary indexer, so an ItemId missing from this table throws
        /// KeyNotFoundException in GetSize and in both sprite getters.
        /// </summary>
        private static Dictionary<ItemId, BookDataStru> data = new Dictionary<ItemId, BookDataStru>
        {
            { ItemId.BookCombat1,      new BookDataStru(0.9f,  0.6f,   BookColor.Red1) },
            { ItemId.BookCombat2,      new BookDataStru(0.9f,  0.6f,   BookColor.Red1) },
            { ItemId.BookFish1,        new BookDataStru(0.7f,  0.5f,   BookColor.Grey2) },
            { ItemId.BookPet1,         new BookDataStru(0.5f,  0.5f,   BookColor.Grey1) },
            { ItemId.BookPet2,         new BookDataStru(1f,  0.6f,   BookColor.Brown4) },
            { ItemId.BookDayCycle,     new BookDataStru(0.7f,  0.5f,   BookColor.Brown5) },
            { ItemId.BookEconomy,      new BookDataStru(0.8f,    0.9f,   BookColor.Brown2) },
            { ItemId.BookRing1,        new BookDataStru(0.5f,  0.33f,   BookColor.Blue1) },
            { ItemId.BookRing2,        new BookDataStru(0.5f,  0.66f,   BookColor.Blue1) },
            { ItemId.BookRing3,        new BookDataStru(0.5f,  1f,   BookColor.Blue1) },
            { ItemId.BookMusicBatBlack,    musicSheet },
            { ItemId.BookMusicCrabRed,     musicSheet },
            { ItemId.BookMusicFoxHill,     musicSheet },
            { ItemId.BookMusicMoskitoBlue, musicSheet },
            { ItemId.BookMusicMoleBrown,   musicSheet },
            { ItemId.BookMusicMushroom,    musicSheet },
            { ItemId.BookMusicStumpy,      musicSheet },
            { ItemId.BookMusicTurtle,      musicSheet },
        };

        /// <summary>
        /// Both pools stay null until their getter first runs, and then live for the rest of the
        /// program.
        /// </summary>
        private static SpritePool shelf;
        private static SpritePool open;

        public static Vector2 GetSize(ItemId id)
        {
            return data[id].Size;
        }

        public static Sprite GetSpriteShelf(ItemId id)
        {
            if (shelf == null)
            {
                shelf = new SpritePool("Sprites/Books/");

                // Every color is added up front, so the lookup below finds a sprite for any color
                // a book can have.
                foreach (BookColor color in SGUtils.EnumToArray<BookColor>())
                {
                    shelf.Add("BookClosed" + color);
                }
            }

            // The key is the color's enum name between a fixed prefix and, for open books, a
            // suffix, matching the names added when the pool was built.
            return shelf.Get("BookClosed" + data[id].Color);
        }

        public static Sprite GetSpriteOpen(ItemId id)
        {
            if (open == null)
            {
                open = new SpritePool("Sprites/Books/");

                foreach (BookColor color in SGUtils.EnumToArray<BookColor>())
                {
                    open.Add("BookOpen" + color + "Page");
                }
            }

            return open.Get("BookOpen" + data[id].Color + "Page");
        }
    }

    public class BookDataStru
    {
        /// <summary>
        /// Ratios are fractions of the span above each Min: a ratio of 0 gives the Min, and 0.5
        /// adds half of Distance to it.
        /// </summary>
        private readonly Couple heightLimits = new Couple(60, 90);
        private readonly Couple widthLimits = new Couple(30, 40);
        private float heightRatio;
        private float widthRatio;
        public readonly BookColor Color;

        public BookDataStru(float heightRatio, float widthRatio, BookColor color)
        {
            this.heightRatio = heightRatio;
            this.widthRatio = widthRatio;
            Color = color;
        }

        public Vector2 Size
        {
            get
            {
                // The Vector2 is (width, height). Width and height come from separate ratios, so
                // BookRing1 to BookRing3 share a height and differ only in width.
                return new Vector2(
                    widthLimits.Min + widthLimits.Distance * widthRatio,
                    heightLimits.Min + heightLimits.Distance * heightRatio
                );
            }
        }
    }
}
