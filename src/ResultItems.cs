/*
 * Holds a result message with its icon and bonus credits and diamonds.
 */
using UnityEngine;

    public class ResultItems
    {        
        public string Icon { get; set; }
        public string Message { get; set; }
        public int BonusCredits { get; set; }
        public int BonusDiamonds { get; set; }
    }
