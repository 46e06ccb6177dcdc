/// <summary>
/// The player's saved progress; Profile keeps it in SPlayerPrefs. Cat slots run 0 to 8 in each
/// location.
/// </summary>
public interface IProfile
{
    /// <summary>
    /// Reads back as a PlayerType, while SetPlayerPaying takes only a bool.
    /// </summary>
    PlayerType IsPlayerPaying();
    void SetPlayerPaying(bool payed);

    bool IsCatUnlocked(int locationID, int catID);
    /// <summary>
    /// Special cats are keyed by one index alone, with no location, unlike regular cats.
    /// </summary>
    bool IsSpecialCatUnlocked(int index);
    void UnlockSpecialCat(int index);
    int GetCatCount(int locationID, int catID);
    void UnlockCat(int location, int cat);
    void AddCats(int location, int cat, int count);

    bool IsLocationInProgress(int locationID);
    int GetLocationPercent(int location);
    bool IsLocationOpened(int location);
    void UnlockLocation(int location);
    void SetLocationPercent(int location, int percent);
    void SetLocationBusy(int location, bool busy);
    int NumberOfLocations();

    int CurrentMoney();
    void Spend(int money);
    void AddMoney(int money);

    /// <summary>
    /// A push ID is a string kept per location, so each location holds its own.
    /// </summary>
    void SetPushID(int location, string id);
    string GetPushID(int location);

    void SaveProfile();
    void SaveTimers();
    void LoadProfile();
}
