public enum TypeItem
{
    COIN,
    ADDTIME,
    FLASH,
    BOOSTER_UPSIZE,
    BOOSTER_INDICATOR,
    BOOSTER_MAGNET,
    BOOSTER_FREEZE,
    GIFT
}

public enum BotDifficulty
{
    Easy,
    Medium,
    Hard
}

public static class MyConstants
{
    // Gift level of PopupClaimTreasure.Init (1 small, 2 medium, 3 big)
    public static class PopupClaimTreasureType
    {
        public const int QuestTreausure = 2;
    }

    // Number of gifts PopupClaimTreasure.Init shows
    public static class ItemType
    {
        public const int Coin = 1;
        public const int Booster_AddTime = 2;
    }
}
