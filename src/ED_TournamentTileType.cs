// The tile type that the leaderboards home screen stores as "TournamentTileTypeId" is the SearchType
// (Country 5, State 6) that the leaderboard scroller reads back from it: one enum under two names.
global using ED_TournamentTileType = SearchType;
