/// <summary>
/// Shared game data types: an enum of item categories, an enum of the lock kinds that can gate
/// content, and two plain structs. One struct groups face-part asset paths with a type index. The
/// other groups effect and head paths with placement vectors and an index.
/// </summary>
public enum ItemType
{
    eNull = 0,
    eShop = 1,
    eCandyRingSugarBox = 2,
    eCandyRingRing = 3,
    eCandyRingShape = 4,
    eRockCandySugarBox = 5,
    eRockCandyStick = 6,
    eGummyCandiesJello = 7,
    eGummyCandiesShape = 8,
    eGummyCandies = 9,
    eChocolatebar = 10,
    ePretzelChocolate = 11,
    ePretzelSprinkle = 12,
    ePretzelCandy = 13,
    eUnicornFoodDrink = 14,
    eUnicornFoodColorSugar = 15,
    eUnicornFoodIcecream = 16,
    eUnicornFoodMachine = 17,
    eMacaronFoodColor = 18,
    eMacaronFoodIcecream = 19,
    eMacaronFoodMixMachine = 20,
    eIcecreamFoodColor = 21,
    eIcecreamFoodSprinkles = 22,
    eIcecreamFoodMixMachine = 23,
	eIcecreamFoodMixMachine2 = 24,
    eRoseFoodIcecream = 25,
    eUnicornDecoSprinkles = 26,
    eUnicornDecoFruit = 27,
    eUnicornDecoCandy = 28,
    eUnicornDecoCup = 29,
    eUnicornDecoMold = 30,
    eIcecreamDecoIcing = 31,
    eIcecreamDecoSyrup = 32,
    eIcecreamDecoSprinkles = 33,
    eIcecreamDecoFruit = 34,
    eIcecreamDecoCandy = 35,
    eIcecreamDecoCoating = 36,
    eMacaronDecoSyrup = 37,
    eMacaronDecoSprinkles = 38,
    eMacaronDecoBox = 39,
    eNoADs = 40,
    eAll = 41,
}

/// <summary>
/// Numbered from zero, so eNone is the value a default LockType holds.
/// </summary>
public enum LockType {
    eNone = 0,
    //广告
    eVideoLock = 1,
    //IAP商品
    eIAPLock = 2,
    eInterstitial = 3,
}
/// <summary>
/// Value type holding string paths for the face parts plus an icon, with typeIndex as an integer
/// selector kept alongside them.
/// </summary>
public struct NewFacePath {
    public string faceIcon;
    public string ear;
    public string eye;
    public string nose;
    public string face;
    public int typeIndex;
} 
/// <summary>
/// Value type, so each copy is independent. The three Vector3 fields hold the effect's scale,
/// position and rotation, and index is an integer selector.
/// </summary>
public struct SupriseEffectInfo {
    public string effectPath;
    public string oriEffectPath;
    public string customHeadPath;

    public UnityEngine.Vector3 scale;
    public UnityEngine.Vector3 pos;
    public UnityEngine.Vector3 rotate;
    public int index;
}
