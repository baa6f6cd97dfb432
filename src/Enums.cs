/// <summary>
/// Declares plain enumerations for screens, menu items, sort orders, search scopes and check-in
/// outcomes; some fix explicit integer values and others number members implicitly from zero.
/// </summary>
public enum ED_HistoryType {
  Player,
  Business
}

public enum ED_PlayerScreenType {
  Following = 0,
  Followers = 1,
  Friends = 2,
}

public enum EmpireSortByMenuItem {
  RemainingStock = 0,
  BusinessValue = 1,
  TotalCheckIns = 2,
  UniqueCustomers = 3,
  CurrentLevel = 4,
  LastCustomerCheckIn = 5,
  Last7DaysIncome = 6,
  ProfitLoss = 7
}

public enum HomeBusinessMenuItem {
  TopAvailableBusiness = 0,
  WithinMyPriceRange = 1,
  BusinessesIFounded = 2,
  BusinessesIFollow = 3,
  NewOnTheMarket = 4,
  BargainBin = 5,
  TopBusinesses = 6,
  BusinessesByNumCustomers = 7,
  RecentlyAddedBusinesses = 8,
  /// <summary>
  /// 0xC is 12, leaving 9 through 11 unnamed between RecentlyAddedBusinesses and Recommended.
  /// </summary>
  Recommended = 0xC,
}

/// <summary>
/// Success is 2, not 0, so default(CheckReasons) is UsedUpAllCheckins.
/// </summary>
public enum CheckReasons {
  UsedUpAllCheckins = 0,
  RecentlyCheckedInHere = 1,
  Success = 2,
  OutOfStock = 3,
  TooFar = 4
}
public enum SearchType {
  /// <summary>
  /// Numbering starts at 2, so default(SearchType) is 0, which matches no named member.
  /// </summary>
  Tournament = 2,
  Friends = 3,
  Following = 4,
  Country = 5,
  State = 6,
  /// <summary>
  /// 0xA is 10, leaving 7 through 9 unnamed.
  /// </summary>
  GlobalRichList = 0xA,
}
public enum OpenType {
  Scene,
  MenuPanel,
  TabPanel
}

/// <summary>
/// Members are numbered implicitly from zero, so inserting one mid-list shifts every later integer
/// value.
/// </summary>
public enum ScreenName {
  WelcomeScreen,
  CreateAlias,
  LoginMain,
  LoginFacebook,
  LoginForgotPassword,
  Home,
  BusinessLeaderboard,
  CheckIn,
  Income,
  Empire,
  EmpireSortBy,
  LeaderboardsMain,
  Leaderboard,
  LeaderboardTopCountries,
  LeaderboardRecentBusinessesAdded,
  TournamentSelection,
  CheckinResults,
  BusinessMain,
  BusinessPurchase,
  BusinessStock,
  BusinessUpgrade,
  BusinessCustomers,
  Map,
  PlayerProfile,
  PlayerProfileBusinesses,
  PlayerProfileVIP,
  Search,
  Notifications,
  QuickFriends,
  QuickBusinesses,
  Store,
  ViewCard,
  WhatsNew,
  About,
  SaveGame,
  Chat,
  WorldMap,
  GameRules,
  ProfilePicture,
  AddBusiness,
  AddABusinessMap,
  EditPlayerProfile,
  Settings,
  DebugScene,
  PurchaseFraud,
  ListTest,
  Achievement,
  ReportBusiness,
  PlayerProfilePlayers
}
