/*
 * Declares the enums and delegate signatures that the game's scripts share: state enums for
 * boards, tiles, maps, tables, hats, fades and ads, option enums for rules, visuals, music and
 * campaign modes, and callback types for clicks, drags, buttons and tile scoring. Most enums
 * number their members implicitly from zero. A few pin a member to an explicit value, which also
 * shifts the members after it. Types marked internal are visible only inside this assembly.
 */
using UnityEngine;

public enum BoardAreaType { Puzzle, Static, Moving, Spring, Fading}
public enum BoardAreaState { NotCreated, Created, Starting, ReadyToPlay, Playing, Finishing, Failing, Done }

public enum GameRulesType { Geometry, Numbers, Sudoku, Squares}

/// <summary>
/// TimeMeterBeh starts a timed level at Gold and steps down to Silver and then Bronze as the time
/// thresholds pass.
/// </summary>
public enum LevelCompleteStatus { NotCompleted, Bronze, Silver, Gold }
public enum StarType { Gold, Blue}
internal enum StarBehaviorType { MoveToPoint, FreeMove }
public enum PixelType { Transparent, Border, Body, VolumeInside, VolumeOutside, HoleOnlyShadow, Picture }

internal enum TileMat { NoBorders, ChildLight, Light, Medium, Dark, Notes, Metal, Marble, Velvet, 
    Square6, Sudoku,
    Square5, Nuevo, MetalStrict, Paper, Kevlar, Square5Rnd, MediumStrict, DarkNoBorders, Box,
    Cookie, CookieDecored }
public enum AdState { NotReady, Preparing, ReadyToShow, Showing }
public enum TileState { NotActive, Active, PartsFlyBeforeRemove, Removing, Done }
public enum TilesMoveChainState { NotActive, Moving, Done }

public enum BackImageType { Hats, Child, Sport, Young, Notes, 
    NewChild,
    Numbers,
    Art,
    /// <summary>
    /// Tiles is set explicitly to 8, so Winter is 9, MultChild 10, Tutorial 11, Title 12 and
    /// WinterCampMap 13.
    /// </summary>
    Work, Tiles = 8,
    Winter,
    MultChild,
    Tutorial,
    Title,
    WinterCampMap
}
public enum LevelMusic { Child, Young, Notes, Neon, Work,
    NewChild,
    Old,
}

public enum MapState { NotActive, Opening, Active, SelectedLevel, Closing, Done, Exiting, Exited }

public enum TableState { NotActive, Starting, Playing, Finishing, Failing, Completed}
/// <summary>
/// Draw is pinned to 3, so the value 2 has no named member.
/// </summary>
public enum DuelResult { BlueWins, RedWins, Draw = 3 }

// Map button
public enum ButtonType { Campaign, Levels, Settings, BackFromMenu, BackFromSettings, Sounds, Music, Multiplayer, Slot1, Slot2, Slot3}

public enum LevelTimeState { NotActive, Active, Falling, Celebrating, ToLevel, SitsOnLevel, Done}

/// <summary>
/// Done is pinned to 9, so the value 8 has no named member.
/// </summary>
public enum HatState { NotActive, Appearing, Moving, Rotating, Falling, Celebrating, ToLevel, SitsOnLevel, Done = 9}
public enum FallHatPhase {None, Rotation, Falling}

public enum BoardAreaFill { Normal, Puzzle, OneToMany }

public enum CampaignType { Campaign, Levels, Duel}
public enum HolesPartsRule { Both, OnlyHoles, OnlyParts}

public enum HintType { None, Simple, Numbers }

internal enum AreaColors { Light, Medium, Dark, Notes, Metal, Neon, DarkFlat, LightSquare, Orange, Marble, Numbers, Sport, MediumNoVolume, Snowflakes, Boxes, Cookies, MetalCookies, PartCookies, NoColors, Bright }
public enum PoolBehavior { Random, BalancePool, UnbalancePool, AddRare, AddCommon }

/// <summary>
/// TimeMeterBeh rotates the score label by -90 degrees for Player1 and by 90 degrees for Player2,
/// and centres it at the top for Normal.
/// </summary>
public enum TimeMeterPosition { Normal, Player1, Player2}

public enum FadeScreenState { NotActive, Fading, Lighting, Done }
/// <summary>
/// TimeMeterBeh maps the fastest finish to Completed3, then Completed2, then Completed, and a
/// finish past the limit to Failed; it returns Exited in score mode.
/// </summary>
public enum LevelResult { Exited, Failed, Completed, Completed2, Completed3  }

public enum TileFillType { All, Cheker}

public enum ComboRules { NoCombo, Single, Double}

internal enum GameState { Starting, SaveSlots, Menu, Map, Level, Settings, Campaigns}

public enum CardinalDir { North, East, South, West, None }

public enum CascadeRule { FromStartForward, CascadeAB, CascadeABAB, CascadeBA }

public enum BoardCell { Empty, Normal, Snow, WinterDeco }

public enum ProgressType { Snow, Light, Decor }

public enum DrillingRisk { Safe, Risk }

public enum ChainCollisionResult { Clear, Inside, Overlap, Intersection }


public delegate void MapSlideClick(GameObject clickObj);
public delegate void DragChange(Vector2 delta);

public delegate void PressButton(ButtonType btnType);
public delegate void PressExit();

public delegate void PressedCampSign(int id);

public delegate void CompletedTileEvent(int value, int player, int iAreaUnitsChange);

/// <summary>
/// A predicate that decides whether a click on the given object should be accepted.
/// </summary>
public delegate bool IsGoodClick(GameObject clickObj);
