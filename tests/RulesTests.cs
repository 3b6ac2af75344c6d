// The rules that level play rests on: a match, a partial match, a conflict, a merge.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests
{
    static readonly int[] digits = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };

    /// <summary>Numbers: parts merge into the number of their sum, drawn as one digit or tens and units areas.</summary>
    [Theory]
    [InlineData(new[] { 3, 4 }, new[] { 7 })]
    [InlineData(new[] { 7, 8 }, new[] { 11, 25 })]
    [InlineData(new[] { 19, 29, 0 }, new[] { 19, 29 })]    // 99 still shows
    public void NumbersMergeBySum(int[] parts, int[] merged)
    {
        List<TileArea> tile = new List<TileArea>();
        Assert.True(new GameRulesNumbers(digits, 0.2f, 1, 9, 10, 18).MergeTwoTiles(parts.ToList(), ref tile));
        Assert.Equal(merged, tile.Select(a => a.area));
    }

    [Fact]
    public void NumbersAboveNinetyNineDoNotMerge()
    {
        List<TileArea> tile = new List<TileArea>();
        Assert.False(new GameRulesNumbers(digits, 0.2f, 1, 9, 10, 18).MergeTwoTiles(new List<int> { 19, 29, 1 }, ref tile));
        Assert.Empty(tile);
    }

    /// <summary>Numbers: a random part above 9 shows its tens and units; a hole above 99 shows 99.</summary>
    [Theory]
    [InlineData(15, 1, new[] { 11, 25 })]
    [InlineData(120, -1, new[] { 19, 29 })]
    public void NumbersRandomTilesShowTheirDigits(int number, int forceHolePart, int[] areas)
    {
        List<TileArea> tile = new List<TileArea>();
        new GameRulesNumbers(digits, 0.2f, number, number, number, number).GetRandomTile(ref tile, -1, forceHolePart, 0, null, 0);
        Assert.Equal(areas, tile.Select(a => a.area));
    }

    /// <summary>
    /// Puzzle lists end without a hang or a throw: squares whose tiles are one template each, with two
    /// slots; sudoku with ten slots and every tile split into all nine areas.
    /// </summary>
    [Fact]
    public void PuzzleListsEndWhereTheSplitsMeetTheLastSlots()
    {
        GameRulesSquares squares = new GameRulesSquares(1);
        RulesArea area = new RulesArea(0, new Vector2(0, 0));
        area.AddConflict(0);
        squares.AddArea(area);
        squares.AddPartTemplate(new TileTemplate(new[] { 0 }));
        squares.AddTileOfTemplates(new[] { 0 });
        List<TileBlueprint> tiles = new List<TileBlueprint>();
        System.Threading.Thread fill = new System.Threading.Thread(() => squares.FillPuzzleList(ref tiles, -1, 2, 0, null, 0, 0, 0)) { IsBackground = true };
        fill.Start();
        Assert.True(fill.Join(5000));
        Assert.Single(tiles);

        List<TileBlueprint> pieces = new List<TileBlueprint>();
        new GameRulesSudoku(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 }).FillPuzzleList(ref pieces, -1, 10, 0, null, 9, 9, 0);
        Assert.Equal(10, pieces.Count);
        Assert.Equal(18, pieces.Sum(p => p.areas.Count));
    }

    /// <summary>Sudoku: area = row * 27 + col * 9 + slot; one slot per digit line, one cell per 3x3 block.</summary>
    [Theory]
    [InlineData(0, 9 + 0, true)]      // the same slot in two blocks
    [InlineData(0, 1, true)]          // two slots of one block
    [InlineData(0, 9 + 1, false)]     // another slot in another block
    public void SudokuConflicts(int area1, int area2, bool conflict)
    {
        GameRulesSudoku rules = new GameRulesSudoku(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 });
        Assert.Equal(conflict, rules.HasConflictWithArea(area1, area2));
        Assert.Equal(conflict, rules.HasConflictWithArea(area2, area1));
    }

    [Fact]
    public void SudokuAFullSetHasEverySlotOnce()
    {
        GameRulesSudoku rules = new GameRulesSudoku(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 });
        // Block b (row b / 3, column b % 3) holds slot (b + 4) % 9.
        List<int> full = Enumerable.Range(0, 9).Select(b => b / 3 * 27 + b % 3 * 9 + (b + 4) % 9).ToList();
        Assert.True(rules.CheckFullSet(full));
        Assert.False(rules.CheckFullSet(full.Take(8).ToList()));
    }

    [Fact]
    public void SquaresAFullSetCoversTheCheckedSquares()
    {
        GameRulesSquares rules = new GameRulesSquares(23);
        for (int i = 0; i < 24; i++)
        {
            RulesArea area = new RulesArea(0, new Vector2(0, 0));
            area.AddConflict(i);
            rules.AddArea(area);
        }
        Assert.True(rules.HasConflictWithArea(5, 5));
        Assert.False(rules.HasConflictWithArea(5, 6));
        Assert.True(rules.CheckFullSet(Enumerable.Range(0, 23).ToList()));
        Assert.False(rules.CheckFullSet(Enumerable.Range(1, 23).ToList()));
    }

    /// <summary>
    /// Geometry (level 35, strict holes wider than its parts): two parts without conflict merge into the
    /// second tapped tile, which then fills a hole that neither fills alone; two in conflict stay apart.
    /// </summary>
    [Fact]
    public void GeometryPartsWithoutConflictMergeAndFillAHoleThatNeitherFillsAlone()
    {
        using Play play = new Play();
        play.ChooseSlot();
        play.Scene.Game.DebugButtonOpenAllLevels();
        play.OpenCampaign(Play.OriginalSign);
        play.StartLevel(35);
        List<TileBeh> tiles = Play.Tiles();
        List<TileBeh> shapes = tiles.Where(t => !t.isHole).ToList();
        (TileBeh first, TileBeh second, TileBeh hole) = (from a in shapes from b in shapes from h in tiles
            where a != b && h.isHole && !Play.Conflict(a, b) && Play.Types(a).Concat(Play.Types(b)).OrderBy(x => x).SequenceEqual(Play.Types(h))
            select (a, b, h)).First();

        play.TapTile(first);
        play.TapTile(second);
        Assert.Equal(Play.Types(hole), Play.Types(second));
        play.TapTile(hole);
        Assert.Equal(TileState.Removing, second.state);
        Assert.Equal(TileState.PartsFlyBeforeRemove, hole.state);

        (TileBeh c, TileBeh d) = (from a in shapes from b in shapes
            where a.state == TileState.Active && b.state == TileState.Active && a != b && Play.Conflict(a, b) select (a, b)).First();
        List<int> cTypes = Play.Types(c), dTypes = Play.Types(d);
        play.TapTile(c);
        play.TapTile(d);
        Assert.Equal(cTypes, Play.Types(c));
        Assert.Equal(dTypes, Play.Types(d));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Two tapped tiles that do not fit are both left as they were, and the second one is selected:
    /// a shape not in the hole (geometry, level 1), a shape that is only part of a hole in a strict area
    /// (35), two conflicting parts (sudoku, 50).
    /// </summary>
    [Theory]
    [InlineData(1)]
    [InlineData(35)]
    [InlineData(50)]
    public void ATapOnTwoTilesThatDoNotFitLeavesBoth(int level)
    {
        using Play play = new Play();
        play.ChooseSlot();
        play.Scene.Game.DebugButtonOpenAllLevels();
        play.OpenCampaign(Play.OriginalSign);
        play.StartLevel(level);
        List<TileBeh> tiles = Play.Tiles();
        IEnumerable<(TileBeh a, TileBeh b)> pairs = from a in tiles from b in tiles where a != b select (a, b);
        (TileBeh first, TileBeh second) = level switch
        {
            1 => pairs.First(p => !p.a.isHole && p.b.isHole && !Play.Types(p.a).All(Play.Types(p.b).Contains)),
            35 => pairs.First(p => !p.a.isHole && p.b.isHole && p.a.brdAreaScheme.IsStrictHoles()
                && Play.Types(p.a).Count < Play.Types(p.b).Count && Play.Types(p.a).All(Play.Types(p.b).Contains)),
            _ => pairs.First(p => Play.Conflict(p.a, p.b)),
        };
        List<int> firstTypes = Play.Types(first), secondTypes = Play.Types(second);

        play.TapTile(first);
        play.TapTile(second);
        Engine.Frames(10);
        Assert.Equal(TileState.Active, first.state);
        Assert.Equal(TileState.Active, second.state);
        Assert.Equal(firstTypes, Play.Types(first));
        Assert.Equal(secondTypes, Play.Types(second));
        Assert.Same(second, second.GetSelected());
        Assert.Empty(Engine.Errors);
    }
}
