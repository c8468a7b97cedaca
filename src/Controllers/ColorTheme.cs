/*
 * Holds the game's colours, set in the inspector, behind a singleton, and maps each word-selection
 * outcome to the tint that cells show when a selection ends.
 */
using System;
using Fillwords.Models.Board;
using Fillwords.Utils;
using UnityEngine;

namespace Fillwords.Controllers
{
    public class ColorTheme : Singleton<ColorTheme>
    {
        [Header("Game Colors")]
        public Color mainGameColor;
        public Color secondGameColor;

        [Header("Select Words Result Colors")]
        public Color foundColor;
        public Color alreadyFoundColor;
        public Color notFoundColor;
        public Color extraWordColor;

        [Header("Text Colors")]
        public Color mainTextColor;
        public Color secondTextColor;

        /// <summary>
        /// Used by the board's ClearPath. None returns the neutral secondGameColor for a drag that
        /// got no verdict, and any value outside the five handled cases throws.
        /// </summary>
        public Color GetSelectWordResultColor(SelectWordResult selectWordResult)
        {
            switch (selectWordResult)
            {
                case SelectWordResult.None:
                    return secondGameColor;
                case SelectWordResult.Found:
                    return foundColor;
                case SelectWordResult.NotFound:
                    return notFoundColor;
                case SelectWordResult.AlreadyFound:
                    return alreadyFoundColor;
                case SelectWordResult.ExtraWord:
                    return extraWordColor;
                default:
                    throw new ArgumentOutOfRangeException("selectWordResult", selectWordResult, null);
            }
        }
    }
}
