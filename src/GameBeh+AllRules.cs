/*
 * Builds every puzzle rule set the game offers and appends each one to this.rules in a fixed
 * order. GameConfig.sprites is treated as one flat list where each sprite group (simple, notes,
 * young, art, part bases, orange, digits, sudoku, nuevo, final, snowflakes, gifts, cookies, cookie
 * decorations) takes the next run of indices. Each block works out where its group starts by
 * summing the lengths of the groups before it. It then builds areas that point at those sprites,
 * adds part and hole templates, and adds the result to this.rules. If a group's range would run
 * past the end of the sprite list, the error is logged and the method stops, so no later rule sets
 * are added.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using System.Xml.Serialization;

public partial class GameBeh : MonoBehaviour
{
	/// <summary>
	/// Each braced block below is self-contained and appends exactly one rule set, except the
	/// digits block, which appends four. The order of the Add calls therefore fixes the order of
	/// rule sets in this.rules, and moving or inserting a block changes the position of every later
	/// one. Any failed range check returns from the whole method, leaving only the rule sets added
	/// before it.
	/// </summary>
	void AddAllRules()
	{
		// Base offset of the first sprite group in GameConfig.sprites; each block adds the lengths
		// of earlier groups to it. For example, with 30 simple sprites and 14 note sprites, the
		// notes start at 30 and the young sprites at 44.
		int currStart = 0;
		
		// BASIC RULES

		{
			// Every simple sprite becomes one area in this set, so this count sets how many areas
			// the set has.
			int imagesCount = simpleTileSprites.Length;
			
			// The block needs sprite indices currStart through currStart+imagesCount-1. The sum
			// must therefore not exceed the list size: with 30 images starting at 0, at least 30
			// sprites must be present.
			if (currStart + imagesCount > GameConfig.sprites.Count())
			{
				// The message reports the list size and this group's own count, not the required
				// end index.
				Debug.LogError ("Added less sprites (" + GameConfig.sprites.Count() + ") than images (" + imagesCount + ")");
				// Returning here also skips every rule set defined below this block.
				return;
			}
			
			// The single-image groups all use the arguments (true, 2), while the part-based sets
			// further down use (false, 1).
			GameRulesGeometry rules = new GameRulesGeometry (true, 2);
			// Builds one area per sprite in the group, in sprite order, so the area order follows
			// the sprite order.
			for (int i = currStart; i < currStart+imagesCount; ++i)
			{
				// The first argument is the absolute sprite index. The offset (0,0) places the
				// sprite at the centre, and every area here gets conflict id 0, so all areas in
				// this set share one conflict id.
				RulesArea rulesArea = new RulesArea (i, new Vector2 (0, 0));
				rulesArea.AddConflict (0);
				rules.AddArea (rulesArea);
			}
			
			// The same TileTemplate instance is passed as both the hole template and the part
			// template.
			TileTemplate tt = new TileTemplate (1);
			rules.AddHoleTemplate (tt);
			rules.AddPartTemplate (tt);

			// Pool entries are small numbers with no block offset added, unlike the sprite indices
			// given to RulesArea above. Each call adds one more fixed list to the set.
			rules.AddAreaPool(new int[]{0,1,2,3});
			rules.AddAreaPool(new int[]{9,10,11,12,13,14 });
			rules.AddAreaPool(new int[]{0,1,2,3,5,8,9,11,12,18,19,22});
			rules.AddAreaPool(new int[]{0,1,2,3,4,5,8,9,11,12,16,17,18,19,20,22,27,29});
			rules.AddAreaPool(new int[]{0,1,2,3,4,5,6,7,8,9,10,11,12,13,14,16,17,18,19,20,22,27,29});
			rules.AddAreaPool(new int[]{0,1,2,8,17,20,28});
			rules.AddAreaPool(new int[]{0,1,2,7,8,24,21,25,27});
			rules.AddAreaPool(new int[]{3,4,6,9,11,12,15,17,19,22,28});
			rules.AddAreaPool(new int[]{1,3,7,8,15,17,21,24,27});
			rules.AddAreaPool(new int[]{1,4,5,11,12,17});

			// The windowed pools list all numbers 0 to 29 with window sizes 3, 6 and 12. The third
			// argument is 0f in every call in this method.
			rules.AddAreaPoolWithWindow (new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29}, 3, 0f, 0.1f);
			rules.AddAreaPoolWithWindow (new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29}, 6, 0f, 0.1f);
			rules.AddAreaPoolWithWindow (new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29}, 12, 0f, 0.1f);
			// This list runs from 29 down to 0 and pairs window 16 with 0.2f, instead of the 0.1f
			// used in the ascending lists above.
			rules.AddAreaPoolWithWindow (new int[] { 29, 28, 27, 26, 25, 24, 23, 22, 21, 20, 19, 18, 17, 16, 15, 14, 13, 12, 11, 10, 9, 8, 7, 6, 5, 4, 3, 2, 1, 0}, 16, 0f, 0.2f);
			// These two lists cover only 0 to 19. The next one runs from 29 down to 10 with window
			// 14 and 0.2f.
			rules.AddAreaPoolWithWindow (new int[] {0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19 }, 6, 0f, 0.1f);
			rules.AddAreaPoolWithWindow (new int[] {0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19 }, 12, 0f, 0.1f);
			rules.AddAreaPoolWithWindow (new int[] {29, 28, 27, 26, 25, 24, 23, 22, 21, 20, 19, 18, 17, 16, 15, 14, 13, 12, 11, 10 }, 14, 0f, 0.2f);

			// More plain pools follow the windowed ones; they are added to the same set after the
			// windowed pools.
			rules.AddAreaPool(new int[]{0,1,2,25});
			rules.AddAreaPool(new int[]{4,8,17,21,23});
			rules.AddAreaPool(new int[]{0,1,2,8,17,21,23,25});
			rules.AddAreaPool(new int[]{3,4,5,6,9,11,13,16});
			rules.AddAreaPool(new int[]{0,1,2,3,8,10,12,14,17,19,21,23,25,28});
			rules.AddAreaPool(new int[]{0,1,2});
			
			// The outer rules field receives this set. The local variable only shadows it inside
			// this block.
			this.rules.Add(rules);
		}

		// note tiles
			
		{
			int imagesCount = notesTileSprites.Length;

			// The notes group comes right after the simple group in the sprite list.
			int currStartNote = currStart + simpleTileSprites.Length;
			if (imagesCount + currStartNote > GameConfig.sprites.Count())
			{
				Debug.LogError ("Added less sprites (" + GameConfig.sprites.Count() + ") than images (" + imagesCount + ")");
				return;
			}
			
			GameRulesGeometry rules = new GameRulesGeometry (true, 2);
			// Builds the same kind of single-sprite areas as the basic block, one per note sprite,
			// all with conflict id 0.
			for (int i = currStartNote; i < currStartNote+imagesCount; ++i)
			{
				RulesArea rulesArea = new RulesArea (i, new Vector2 (0, 0));
				rulesArea.AddConflict (0);
				rules.AddArea (rulesArea);
			}
			
			TileTemplate tt = new TileTemplate (1);
			rules.AddHoleTemplate (tt);
			rules.AddPartTemplate (tt);

			// Pool numbers here stay within 0 to 13.
			rules.AddAreaPool(new int[]{0,1,2,3,5, 7,8,13 });
			rules.AddAreaPool(new int[]{0,1,2,3,4,5,6,7,8,9,13 });
			
			this.rules.Add(rules);
		}

		// young tiles
			
		{
			int imagesCount = youngTileSprites.Length;
			// The young group follows the simple and notes groups, so its start is the sum of both
			// lengths.
			int currStartYoung = currStart + simpleTileSprites.Length + notesTileSprites.Length;
			if (imagesCount + currStartYoung > GameConfig.sprites.Count())
			{
				Debug.LogError ("Added less sprites (" + GameConfig.sprites.Count() + ") than images (" + imagesCount + ")");
				return;
			}
			
			GameRulesGeometry rules = new GameRulesGeometry (true, 2);
			for (int i = currStartYoung; i < currStartYoung+imagesCount; ++i)
			{
				RulesArea rulesArea = new RulesArea (i, new Vector2 (0, 0));
				rulesArea.AddConflict (0);
				rules.AddArea (rulesArea);
			}
			
			TileTemplate tt = new TileTemplate (1);
			rules.AddHoleTemplate (tt);
			rules.AddPartTemplate (tt);

			// Seven plain pools, followed by windowed pools in the same pattern as the basic set.
			rules.AddAreaPool(new int[]{0,1,2,3,4,5,6 });
			rules.AddAreaPool(new int[]{7,8,12,13,17,21,26,28 });
			rules.AddAreaPool(new int[]{2,3,4,5,14,19,22,23,25,27,29 });
			rules.AddAreaPool(new int[]{4,5,19,23,25,29 });
			rules.AddAreaPool(new int[]{2,3,4,5,9,14,19,22,23,24,25,27,29 });
			rules.AddAreaPool(new int[]{2,3,4,5,10,14,19,22,23,25,27,29 });
			rules.AddAreaPool(new int[]{7,8,11,12,13,17,21,24,26,28 });

			// Windows 6 and 12 over 0 to 29 ascending, then window 16 over the descending list, as
			// in the basic set.
			rules.AddAreaPoolWithWindow (new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29}, 6, 0f, 0.1f);
			rules.AddAreaPoolWithWindow (new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29}, 12, 0f, 0.1f);
			rules.AddAreaPoolWithWindow (new int[] { 29, 28, 27, 26, 25, 24, 23, 22, 21, 20, 19, 18, 17, 16, 15, 14, 13, 12, 11, 10, 9, 8, 7, 6, 5, 4, 3, 2, 1, 0}, 16, 0f, 0.2f);
			// These windowed pools use a 20-entry subset of 0 to 29 instead of the full range. The
			// third one is given in descending order with window 14.
			rules.AddAreaPoolWithWindow (new int[] { 0, 1, 4, 6, 7, 8, 9, 10, 12, 13, 14, 17, 18, 21, 23, 25, 26, 27, 28, 29}, 6, 0f, 0.1f);
			rules.AddAreaPoolWithWindow (new int[] { 0, 1, 4, 6, 7, 8, 9, 10, 12, 13, 14, 17, 18, 21, 23, 25, 26, 27, 28, 29}, 12, 0f, 0.1f);
			rules.AddAreaPoolWithWindow (new int[] { 29, 28, 27, 26, 25, 23, 21, 18, 17, 14, 13, 12, 10, 9, 8, 7, 6, 4, 2, 1}, 14, 0f, 0.2f);

			this.rules.Add(rules);
		}

		// art tiles
			
		{
			int imagesCount = artTileSprites.Length;
			// The art group starts after the simple, notes and young groups.
			int currStartArt = currStart + simpleTileSprites.Length + notesTileSprites.Length + youngTileSprites.Length;
			if (imagesCount + currStartArt > GameConfig.sprites.Count())
			{
				Debug.LogError ("Added less sprites (" + GameConfig.sprites.Count() + ") than images (" + imagesCount + ")");
				return;
			}
			
			GameRulesGeometry rules = new GameRulesGeometry (true, 2);
			for (int i = currStartArt; i < currStartArt+imagesCount; ++i)
			{
				RulesArea rulesArea = new RulesArea (i, new Vector2 (0, 0));
				rulesArea.AddConflict (0);
				rules.AddArea (rulesArea);
			}
			
			TileTemplate tt = new TileTemplate (1);
			rules.AddHoleTemplate (tt);
			rules.AddPartTemplate (tt);

			// Only three plain pools and no windowed pools for this set.
			rules.AddAreaPool(new int[]{0,1,2,3,5,7,8,9 });
			rules.AddAreaPool(new int[]{0,2,3,4,5,6,8,9,10,11 });
			rules.AddAreaPool(new int[]{15,16,19,20,21,25,26,27,28,29 });
			
			this.rules.Add(rules);
		}
		
		// parts

		{
			// The part-bases group starts right after the art group. These part sets refer only to
			// a few fixed offsets inside it (+0, +1, +2, +5), but the check still requires the
			// whole group to fit in the sprite list.
			int currStartParts = currStart + simpleTileSprites.Length + notesTileSprites.Length + youngTileSprites.Length + artTileSprites.Length;
			if (currStartParts + spritePartsBases.Length > GameConfig.sprites.Count())
			{
				Debug.LogError ("Added less sprites (" + GameConfig.sprites.Count() + ") than needed for rules (" + spritePartsBases.Length + ")");
				return;
			}
			
			// Diagonal offset used for the corner areas. All five-area layouts in this method use
			// 0.33f, unscaled by GameConfig.tileSizeScale, unlike the grid layouts below.
			float sm = 0.33f;

			// Part sets use (false, 1), unlike the single-image sets.
			GameRulesGeometry rules = new GameRulesGeometry (false, 1);
			RulesArea rulesArea;

			// Three areas all show the first part-base sprite: one at the centre and two on the
			// rising diagonal at (sm,sm) and (-sm,-sm).
			rulesArea = new RulesArea (currStartParts+0, new Vector2 (0, 0));
			rulesArea.AddConflict (0);
			rules.AddArea (rulesArea);
			
			// Conflict ids 0, 2 and 3 match the ids given to the same offsets in the five-area
			// sets below, where (sm,sm) is 2 and (-sm,-sm) is 3.
			rulesArea = new RulesArea (currStartParts+0, new Vector2 (sm, sm));
			rulesArea.AddConflict (2);
			rules.AddArea (rulesArea);
			
			rulesArea = new RulesArea (currStartParts+0, new Vector2 (-sm, -sm));
			rulesArea.AddConflict (3);
			rules.AddArea (rulesArea);

			// One part template built from the count 1, and two hole templates built from the
			// counts 2 and 3, all using the integer constructor.
			TileTemplate tt = new TileTemplate (1);
			rules.AddPartTemplate (tt);
			tt = new TileTemplate (2);
			rules.AddHoleTemplate (tt);
			tt = new TileTemplate (3);
			rules.AddHoleTemplate (tt);

			this.rules.Add(rules);
		}

		{
			// A five-area variant on the first part-base sprite: centre plus the four diagonal
			// corners.
			int currStartParts = currStart + simpleTileSprites.Length + notesTileSprites.Length + youngTileSprites.Length + artTileSprites.Length;
			if (currStartParts + spritePartsBases.Length > GameConfig.sprites.Count())
			{
				Debug.LogError ("Added less sprites (" + GameConfig.sprites.Count() + ") than needed for rules (" + spritePartsBases.Length + ")");
				return;
			}
			
			float sm = 0.33f;

			GameRulesGeometry rules = new GameRulesGeometry (false, 1);
			RulesArea rulesArea;

			{
			// Conflict ids run 0 at the centre, 1 at (-sm,sm), 2 at (sm,sm), 3 at (-sm,-sm) and 4
			// at (sm,-sm).
			rulesArea = new RulesArea(currStartParts + 0, new Vector2(0, 0));
			rulesArea.AddConflict(0);
			rules.AddArea(rulesArea);

			rulesArea = new RulesArea(currStartParts + 0, new Vector2(-sm, sm));
			rulesArea.AddConflict(1);
			rules.AddArea(rulesArea);

			rulesArea = new RulesArea(currStartParts + 0, new Vector2(sm, sm));
			rulesArea.AddConflict(2);
			rules.AddArea(rulesArea);

			rulesArea = new RulesArea(currStartParts + 0, new Vector2(-sm, -sm));
			rulesArea.AddConflict(3);
			rules.AddArea(rulesArea);

			rulesArea = new RulesArea(currStartParts + 0, new Vector2(sm, -sm));
			rulesArea.AddConflict(4);
			rules.AddArea(rulesArea);

			// Five part templates built from counts: 1 twice, 2 twice, then 3.
			TileTemplate tt = new TileTemplate (1);
			rules.AddPartTemplate (tt);
			tt = new TileTemplate (1);
			rules.AddPartTemplate (tt);
			tt = new TileTemplate (2);
			rules.AddPartTemplate (tt);
			tt = new TileTemplate (2);
			rules.AddPartTemplate (tt);
			tt = new TileTemplate (3);
			rules.AddPartTemplate (tt);

			// The hole templates use the array constructor with numbers in 0 to 4, the same range
			// as the conflict ids above. {1,4} pairs the ids at (-sm,sm) and (sm,-sm); {2,3} pairs
			// the ids at (sm,sm) and (-sm,-sm).
			var ga = new int[] {1,4};
			tt = new TileTemplate (ga);
			rules.AddHoleTemplate (tt);
			ga = new int[] {2,3};
			tt = new TileTemplate (ga);
			rules.AddHoleTemplate (tt);
			ga = new int[] {0,2,3};
			tt = new TileTemplate (ga);
			rules.AddHoleTemplate (tt);
			ga = new int[] {0,1,4};
			tt = new TileTemplate (ga);
			rules.AddHoleTemplate (tt);
			// The same instance for {1,2,3,4} is added twice. A separate instance with the same
			// numbers follows.
			ga = new int[] {1,2,3,4};
			tt = new TileTemplate (ga);
			rules.AddHoleTemplate (tt);
			rules.AddHoleTemplate (tt);
			ga = new int[] {1,2,3,4};
			tt = new TileTemplate (ga);
			rules.AddHoleTemplate (tt);
			// Three separate templates over all five ids 0 to 4 close the hole list.
			ga = new int[] {0,1,2,3,4};
			tt = new TileTemplate (ga);
			rules.AddHoleTemplate (tt);
			ga = new int[] {0,1,2,3,4};
			tt = new TileTemplate (ga);
			rules.AddHoleTemplate (tt);
			ga = new int[] {0,1,2,3,4};
			tt = new TileTemplate (ga);
			rules.AddHoleTemplate (tt);
			}

			this.rules.Add(rules);
		}

		// sprite based parts rules
		{
			// The orange group starts after the part-bases group. The four blocks that follow
			// build identical areas and differ only in their templates.
			int currStartParts = currStart + simpleTileSprites.Length + notesTileSprites.Length + youngTileSprites.Length + artTileSprites.Length;
			int imagesCount = orangeTileSprites.Length;
			// Orange sprites come right after the part bases, so their start is currStartParts
			// plus the length of spritePartsBases.
			int currStartPieces = currStartParts + spritePartsBases.Length;
			if (currStartPieces + imagesCount > GameConfig.sprites.Count())
			{
				Debug.LogError ("Added less sprites (" + GameConfig.sprites.Count() + ") than images (" + imagesCount + ")");
				return;
			}
			
			GameRulesGeometry rules = new GameRulesGeometry (false, 1);

			// One area per orange sprite, all centred at (0,0).
			for (int i = currStartPieces; i < currStartPieces+imagesCount; ++i)
			{
				RulesArea rulesArea = new RulesArea (i, new Vector2 (0, 0));
				// Each area gets its own conflict id, equal to its position in the group. For
				// example, the sprite at currStartPieces+3 gets id 3.
				rulesArea.AddConflict (i-currStartPieces);
				rules.AddArea (rulesArea);
			}

			// Part templates pair ids that differ by 4: {0,4}, {1,5}, {2,6} and {3,7}.
			TileTemplate tt = new TileTemplate (new int[]{0,4});
			rules.AddPartTemplate (tt);
			tt = new TileTemplate (new int[]{1,5});
			rules.AddPartTemplate (tt);
			tt = new TileTemplate (new int[]{2,6});
			rules.AddPartTemplate (tt);
			tt = new TileTemplate (new int[]{3,7});
			rules.AddPartTemplate (tt);

			// Hole templates take the even ids, the odd ids (twice, as separate instances), two
			// mixed sets of four, and then all eight ids 0 to 7 twice.
			tt = new TileTemplate (new int[]{0,2,4,6});
			rules.AddHoleTemplate (tt);
			tt = new TileTemplate (new int[]{1,3,5,7});
			rules.AddHoleTemplate (tt);
			tt = new TileTemplate (new int[]{1,3,5,7});
			rules.AddHoleTemplate (tt);
			// The elements are listed out of order here ({0,7,3,4}).
			tt = new TileTemplate (new int[]{0,7,3,4});
			rules.AddHoleTemplate (tt);
			tt = new TileTemplate (new int[]{1,2,5,6});
			rules.AddHoleTemplate (tt);
			tt = new TileTemplate (new int[]{0,1,2,3,4,5,6,7});
			rules.AddHoleTemplate (tt);
			tt = new TileTemplate (new int[]{0,1,2,3,4,5,6,7});
			rules.AddHoleTemplate (tt);

			this.rules.Add(rules);
		}

		// more sprite based parts rules
		{
			int currStartParts = currStart + simpleTileSprites.Length + notesTileSprites.Length + youngTileSprites.Length + artTileSprites.Length;
			int imagesCount = orangeTileSprites.Length;
			int currStartPieces = currStartParts + spritePartsBases.Length;
			if (currStartPieces + imagesCount > GameConfig.sprites.Count())
			{
				Debug.LogError ("Added less sprites (" + GameConfig.sprites.Count() + ") than images (" + imagesCount + ")");
				return;
			}
			
			GameRulesGeometry rules = new GameRulesGeometry (false, 1);

			for (int i = currStartPieces; i < currStartPieces+imagesCount; ++i)
			{
				RulesArea rulesArea = new RulesArea (i, new Vector2 (0, 0));
				rulesArea.AddConflict (i-currStartPieces);
				rules.AddArea (rulesArea);
			}

			TileTemplate tt;
			
			// A single part template built from the count 2.
			tt = new TileTemplate (2);
			rules.AddPartTemplate (tt);

			// Each six-id hole template leaves out two ids: {0,1,3,4,6,7} omits 2 and 5, and
			// {0,2,3,4,5,7} omits 1 and 6. Two full templates over 0 to 7 follow.
			tt = new TileTemplate (new int[]{0,1,3,4,6,7});
			rules.AddHoleTemplate (tt);
			tt = new TileTemplate (new int[]{0,2,3,4,5,7});
			rules.AddHoleTemplate (tt);
			tt = new TileTemplate (new int[]{0,1,2,3,4,5,6,7});
			rules.AddHoleTemplate (tt);
			tt = new TileTemplate (new int[]{0,1,2,3,4,5,6,7});
			rules.AddHoleTemplate (tt);

			this.rules.Add(rules);
		}

		// more sprite based but without rotation
		{
			int currStartParts = currStart + simpleTileSprites.Length + notesTileSprites.Length + youngTileSprites.Length + artTileSprites.Length;
			int imagesCount = orangeTileSprites.Length;
			int currStartPieces = currStartParts + spritePartsBases.Length;
			if (currStartPieces + imagesCount > GameConfig.sprites.Count())
			{
				Debug.LogError ("Added less sprites (" + GameConfig.sprites.Count() + ") than images (" + imagesCount + ")");
				return;
			}
			
			GameRulesGeometry rules = new GameRulesGeometry (false, 1);

			for (int i = currStartPieces; i < currStartPieces+imagesCount; ++i)
			{
				RulesArea rulesArea = new RulesArea (i, new Vector2 (0, 0));
				rulesArea.AddConflict (i-currStartPieces);
				rules.AddArea (rulesArea);
			}

			TileTemplate tt;
			
			tt = new TileTemplate (2);
			rules.AddPartTemplate (tt);

			// These four hole templates each omit a different pair of neighbouring ids: 5-6, 1-2,
			// 3-7 and 0-4, in that order.
			tt = new TileTemplate (new int[]{0,1,2,3,4,7});
			rules.AddHoleTemplate (tt);
			tt = new TileTemplate (new int[]{0,3,4,5,6,7});
			rules.AddHoleTemplate (tt);
			tt = new TileTemplate (new int[]{0,1,2,4,5,6});
			rules.AddHoleTemplate (tt);
			tt = new TileTemplate (new int[]{1,2,3,5,6,7});
			rules.AddHoleTemplate (tt);

			this.rules.Add(rules);
		}

		// even more sprite based but without rotation - part 2
		{
			int currStartParts = currStart + simpleTileSprites.Length + notesTileSprites.Length + youngTileSprites.Length + artTileSprites.Length;
			int imagesCount = orangeTileSprites.Length;
			int currStartPieces = currStartParts + spritePartsBases.Length;
			if (currStartPieces + imagesCount > GameConfig.sprites.Count())
			{
				Debug.LogError ("Added less sprites (" + GameConfig.sprites.Count() + ") than images (" + imagesCount + ")");
				return;
			}
			
			GameRulesGeometry rules = new GameRulesGeometry (false, 1);

			for (int i = currStartPieces; i < currStartPieces+imagesCount; ++i)
			{
				RulesArea rulesArea = new RulesArea (i, new Vector2 (0, 0));
				rulesArea.AddConflict (i-currStartPieces);
				rules.AddArea (rulesArea);
			}

			TileTemplate tt;

			// Two-id part templates pair 0-7, 1-2, 3-4 and 5-6. Taken in order, these four pairs
			// use each id from 0 to 7 exactly once.
			tt = new TileTemplate (new int[]{0,7});
			rules.AddPartTemplate (tt);
			tt = new TileTemplate (new int[]{1,2});
			rules.AddPartTemplate (tt);
			tt = new TileTemplate (new int[]{3,4});
			rules.AddPartTemplate (tt);
			tt = new TileTemplate (new int[]{5,6});
			rules.AddPartTemplate (tt);
			
			// Four-id part templates join two neighbouring pairs from above, wrapping from 7 back
			// to 0 in the last one ({5,6,7,0}).
			tt = new TileTemplate (new int[]{0,1,2,7});
			rules.AddPartTemplate (tt);
			tt = new TileTemplate (new int[]{1,2,3,4});
			rules.AddPartTemplate (tt);
			tt = new TileTemplate (new int[]{3,4,5,6});
			rules.AddPartTemplate (tt);
			tt = new TileTemplate (new int[]{5,6,7,0});
			rules.AddPartTemplate (tt);

			// The hole templates are the full set 0 to 7, four six-id sets that each drop one pair
			// from above, and two four-id sets.
			tt = new TileTemplate (new int[]{0,1,2,3,4,5,6,7});
			rules.AddHoleTemplate (tt);
			tt = new TileTemplate (new int[]{1,2,3,4,5,6});
			rules.AddHoleTemplate (tt);
			tt = new TileTemplate (new int[]{0,3,4,5,6,7});
			rules.AddHoleTemplate (tt);
			tt = new TileTemplate (new int[]{0,1,2,5,6,7});
			rules.AddHoleTemplate (tt);
			tt = new TileTemplate (new int[]{0,1,2,3,4,7});
			rules.AddHoleTemplate (tt);
			tt = new TileTemplate (new int[]{1,2,5,6});
			rules.AddHoleTemplate (tt);
			tt = new TileTemplate (new int[]{0,3,4,7});
			rules.AddHoleTemplate (tt);

			this.rules.Add(rules);
		}

		// 6x6 grid of pieces
		{
			// The 6x6 grid uses the second part-base sprite (offset +1) for every cell.
			int currStartParts = currStart + simpleTileSprites.Length + notesTileSprites.Length + youngTileSprites.Length + artTileSprites.Length;

			// Grid pitch. Half a step shifts the cells so an even number of them sits
			// symmetrically around 0: x from -3 to 2 gives centres from -0.390625 to 0.390625
			// before scaling.
			float step = 0.15625f;
			float halfStep = step / 2f;

			GameRulesGeometry rules = new GameRulesGeometry (false, 1);

			// Conflict ids run row by row from 0 to 35: id = (y+3)*6 + (x+3). For example, y=0,
			// x=0 gives 21.
			int conflictIdx = 0;
			for (int y = -3; y < 3; ++y)
			{
				// Positions are multiplied by GameConfig.tileSizeScale so the grid follows the
				// configured tile size.
				float posY = (y * step + halfStep) * GameConfig.tileSizeScale;
				for (int x = -3; x < 3; ++x)
				{
					float posX = (x * step + halfStep) * GameConfig.tileSizeScale;
					// Each of the 36 cells is an area with its own conflict id.
					RulesArea rulesArea = new RulesArea (currStartParts+1, new Vector2 (posX, posY));
					rulesArea.AddConflict (conflictIdx);
					rules.AddArea (rulesArea);
					conflictIdx += 1;
				}
			}

			// One part template built from the count 1, and hole templates built from the counts
			// 12, 16 and 20.
			TileTemplate tt = new TileTemplate (1);
			rules.AddPartTemplate (tt);
			tt = new TileTemplate (12);
			rules.AddHoleTemplate (tt);
			tt = new TileTemplate (16);
			rules.AddHoleTemplate (tt);
			tt = new TileTemplate (20);
			rules.AddHoleTemplate (tt);

			this.rules.Add(rules);
		}

		// digits
		{
			int currStartParts = currStart + simpleTileSprites.Length + notesTileSprites.Length + youngTileSprites.Length + artTileSprites.Length;
			// Digit sprites come after the part bases and the orange sprites.
			int currStartDigits = currStartParts + spritePartsBases.Length + orangeTileSprites.Length;
			int imagesCount = digitsTileSprites.Length;
			if (imagesCount + currStartDigits > GameConfig.sprites.Count())
			{
				Debug.LogError ("Added less sprites (" + GameConfig.sprites.Count() + ") than images (" + imagesCount + ")");
				return;
			}
			
			// Fills iar with the absolute sprite indices of the digit group, in order. For
			// example, a start of 100 with 10 digits gives 100 through 109.
			int[] iar = new int[imagesCount];
			for (int i = currStartDigits; i < currStartDigits+imagesCount; ++i)
				iar [i - currStartDigits] = i;

			// Four number rule sets are built from the same iar array and 0.2f. They differ only
			// in the last four integers.
			GameRulesNumbers rulesNumbers = new GameRulesNumbers (iar, 0.2f, 1, 9, 10, 18);
			this.rules.Add(rulesNumbers);

			// Each new GameRulesNumbers replaces the local reference after the previous one has
			// been added, so all four end up in this.rules.
			rulesNumbers = new GameRulesNumbers (iar, 0.2f, 3, 9, 10, 30);
			this.rules.Add(rulesNumbers);

			rulesNumbers = new GameRulesNumbers (iar, 0.2f, 3, 9, 10, 42);
			this.rules.Add(rulesNumbers);

			rulesNumbers = new GameRulesNumbers (iar, 0.2f, 5, 19, 10, 42);
			this.rules.Add(rulesNumbers);
		}

		// sudoku	
		{
			int currStartParts = currStart + simpleTileSprites.Length + notesTileSprites.Length + youngTileSprites.Length + artTileSprites.Length;
			int currStartDigits = currStartParts + spritePartsBases.Length + orangeTileSprites.Length;
			// Sudoku sprites follow the digit sprites.
			int currStartSudoku = currStartDigits + digitsTileSprites.Length;
			int imagesCount = sudokuTileSprites.Length;
			if (imagesCount + currStartSudoku > GameConfig.sprites.Count())
			{
				Debug.LogError ("Added less sprites (" + GameConfig.sprites.Count() + ") than images (" + imagesCount + ")");
				return;
			}
			
			int[] iar = new int[imagesCount];
			for (int i = currStartSudoku; i < currStartSudoku+imagesCount; ++i)
				iar [i - currStartSudoku] = i;
			
			// The sudoku rule set receives only the absolute sprite indices of its group, with no
			// areas or templates added here.
			GameRulesSudoku aRules = new GameRulesSudoku (iar);
			this.rules.Add(aRules);
		}

		// ART squares
		{
			int currStartParts = currStart + simpleTileSprites.Length + notesTileSprites.Length + youngTileSprites.Length + artTileSprites.Length;
			// Cell pitch for the 5x5 layout, scaled by GameConfig.tileSizeScale. Cells sit at -2sm
			// to 2sm on each axis.
			float sm = 0.1875f * GameConfig.tileSizeScale;
			
			// This set is a GameRulesSquares rather than a geometry set, and it uses the third
			// part-base sprite (offset +2).
			GameRulesSquares rules = new GameRulesSquares (23);
			
			int conflictIdx = 0;
			// Conflict ids run row by row, skipping the centre, so there are 24 areas with ids 0
			// to 23. Row y=-2 has 0 to 4 and y=-1 has 5 to 9. Row y=0 has 10, 11, 12 and 13 at x =
			// -2, -1, 1 and 2. Rows y=1 and y=2 have 14 to 18 and 19 to 23.
			for (int y = -2; y < 3; ++y)
			{
				float posY = y * sm;
				for (int x = -2; x < 3; ++x)
				{
					float posX = x * sm;
					// The centre cell gets no area and no conflict id, so the ids after it shift
					// down by one.
					if (x == 0 && y == 0)
						continue;
					
					RulesArea rulesArea = new RulesArea (currStartParts+2, new Vector2 (posX, posY));
					rulesArea.AddConflict (conflictIdx);
					rules.AddArea (rulesArea);
					
					conflictIdx += 1;
				}
			}
			
			// Using the id layout above, {10,11,12,13} is the middle row without the centre, and
			// the next template {2,7,16,21} is the middle column without the centre.
			TileTemplate tt = new TileTemplate (new int[]{10, 11, 12, 13});
			rules.AddPartTemplate (tt);

			tt = new TileTemplate (new int[]{2, 7, 16, 21});
			rules.AddPartTemplate (tt);

			// The four 2x2 templates are the corner blocks: top-left {0,1,5,6}, top-right
			// {3,4,8,9}, bottom-left {14,15,19,20} and bottom-right {17,18,22,23}, taking y=-2 as
			// the first row.
			tt = new TileTemplate (new int[]{0, 1, 5, 6});
			rules.AddPartTemplate (tt);

			tt = new TileTemplate (new int[]{3, 4, 8, 9});
			rules.AddPartTemplate (tt);

			tt = new TileTemplate (new int[]{14, 15, 19, 20});
			rules.AddPartTemplate (tt);

			tt = new TileTemplate (new int[]{17, 18, 22, 23});
			rules.AddPartTemplate (tt);

			// The eight six-id templates are 2x3 or 3x2 blocks that reach the middle row or
			// column. For example, {0,1,5,6,10,11} covers the two left columns of the first three
			// rows.
			tt = new TileTemplate (new int[]{0, 1, 5, 6, 10, 11});
			rules.AddPartTemplate (tt);

			tt = new TileTemplate (new int[]{10, 11, 14, 15, 19, 20});
			rules.AddPartTemplate (tt);

			tt = new TileTemplate (new int[]{3, 4, 8, 9, 12, 13});
			rules.AddPartTemplate (tt);
			
			tt = new TileTemplate (new int[]{12, 13, 17, 18, 22, 23});
			rules.AddPartTemplate (tt);
			
			tt = new TileTemplate (new int[]{0, 1, 2, 5, 6, 7});
			rules.AddPartTemplate (tt);
			
			tt = new TileTemplate (new int[]{2, 3, 4, 7, 8, 9});
			rules.AddPartTemplate (tt);
			
			tt = new TileTemplate (new int[]{14, 15, 16, 19, 20, 21});
			rules.AddPartTemplate (tt);
			
			tt = new TileTemplate (new int[]{16, 17, 18, 21, 22, 23});
			rules.AddPartTemplate (tt);
			
			// AddTileOfTemplates values run from 0 to 13, matching the fourteen part templates
			// added above. Read as positions in that order, {6,11,9,12} covers {0,1,5,6,10,11},
			// {2,3,4,7,8,9}, {12,13,17,18,22,23} and {14,15,16,19,20,21}, which together hold each
			// of the ids 0 to 23 exactly once.
			rules.AddTileOfTemplates (new int[]{6, 11, 9, 12});
			// Read the same way, {10,8,13,7} also covers all 24 ids exactly once, using the other
			// four six-id blocks.
			rules.AddTileOfTemplates (new int[]{10, 8, 13, 7});
			rules.AddTileOfTemplates (new int[]{6, 11, 9, 12});
			rules.AddTileOfTemplates (new int[]{10, 8, 13, 7});
			rules.AddTileOfTemplates (new int[]{6, 11, 9, 12});
			rules.AddTileOfTemplates (new int[]{10, 8, 13, 7});

			// These combinations mix four-id and six-id templates. For example, {0,10,3,12,5}
			// takes 4+6+4+6+4 = 24 ids with no overlap.
			rules.AddTileOfTemplates (new int[]{0, 1, 2, 3, 4, 5});
			rules.AddTileOfTemplates (new int[]{0, 10, 3, 12, 5});
			rules.AddTileOfTemplates (new int[]{0, 10, 3, 4, 13});
			rules.AddTileOfTemplates (new int[]{0, 2, 11, 12, 5});
			rules.AddTileOfTemplates (new int[]{0, 2, 11, 4, 13});
			rules.AddTileOfTemplates (new int[]{1, 2, 7, 3, 9});
			rules.AddTileOfTemplates (new int[]{1, 2, 7, 8, 5});
			rules.AddTileOfTemplates (new int[]{1, 6, 4, 3, 9});
			rules.AddTileOfTemplates (new int[]{1, 6, 4, 8, 5});
			
			// One hole template spans all 24 ids.
			tt = new TileTemplate (new int[]{0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23});
			rules.AddHoleTemplate (tt);

			this.rules.Add(rules);
		}
		
		// nuevo tiles
		{
			int imagesCount = nuevoTileSprites.Length;
			int currStartParts = currStart + simpleTileSprites.Length + notesTileSprites.Length + youngTileSprites.Length + artTileSprites.Length;
			// Nuevo sprites follow part bases, orange, digits and sudoku. The start is measured
			// from currStartParts.
			int currNuevoStart = currStartParts + spritePartsBases.Length + orangeTileSprites.Length + digitsTileSprites.Length + sudokuTileSprites.Length;
			if (imagesCount + currNuevoStart > GameConfig.sprites.Count())
			{
				Debug.LogError ("Added less sprites (" + GameConfig.sprites.Count() + ") than images (" + imagesCount + ")");
				return;
			}
			
			GameRulesGeometry rules = new GameRulesGeometry (false, 1);
			// AddNuevoRules receives both the nuevo start and the part-bases start, so it can
			// refer to sprites from either group. The last argument is false here and true in the
			// second variant.
			AddNuevoRules (rules, currNuevoStart, currStartParts, false);
			
			// Hole templates built from the counts 3, 3, 3 and 4, then part templates built from 1
			// and 2. The second nuevo set uses different counts.
			TileTemplate tt = new TileTemplate (3);
			rules.AddHoleTemplate (tt);

			tt = new TileTemplate (3);
			rules.AddHoleTemplate (tt);
			
			tt = new TileTemplate (3);
			rules.AddHoleTemplate (tt);
			
			tt = new TileTemplate (4);
			rules.AddHoleTemplate (tt);
			
			tt = new TileTemplate (1);
			rules.AddPartTemplate (tt);

			tt = new TileTemplate (2);
			rules.AddPartTemplate (tt);
			
			this.rules.Add(rules);
		}

		{
			int imagesCount = nuevoTileSprites.Length;
			int currStartParts = currStart + simpleTileSprites.Length + notesTileSprites.Length + youngTileSprites.Length + artTileSprites.Length;
			int currNuevoStart = currStartParts + spritePartsBases.Length + orangeTileSprites.Length + digitsTileSprites.Length + sudokuTileSprites.Length;
			if (imagesCount + currNuevoStart > GameConfig.sprites.Count())
			{
				Debug.LogError ("Added less sprites (" + GameConfig.sprites.Count() + ") than images (" + imagesCount + ")");
				return;
			}
			
			GameRulesGeometry rules = new GameRulesGeometry (false, 1);
			AddNuevoRules (rules, currNuevoStart, currStartParts, false);
			
			// Same areas from AddNuevoRules as the previous set, but with hole counts 5, 4 and 6
			// and one part template built from 1.
			TileTemplate tt = new TileTemplate (5);
			rules.AddHoleTemplate (tt);
			
			tt = new TileTemplate (4);
			rules.AddHoleTemplate (tt);
			
			tt = new TileTemplate (6);
			rules.AddHoleTemplate (tt);
			
			tt = new TileTemplate (1);
			rules.AddPartTemplate (tt);

			this.rules.Add(rules);
		}

		{
			int currStartParts = currStart + simpleTileSprites.Length + notesTileSprites.Length + youngTileSprites.Length + artTileSprites.Length;
			if (currStartParts + spritePartsBases.Length > GameConfig.sprites.Count())
			{
				Debug.LogError ("Added less sprites (" + GameConfig.sprites.Count() + ") than needed for rules (" + spritePartsBases.Length + ")");
				return;
			}
			
			float sm = 0.33f;
			
			GameRulesGeometry rules = new GameRulesGeometry (false, 1);
			RulesArea rulesArea;
			
			// The five-area diagonal layout again, this time on the sixth part-base sprite (offset
			// +5), with the same conflict ids 0 to 4.
			rulesArea = new RulesArea (currStartParts+5, new Vector2 (0, 0));
			rulesArea.AddConflict (0);
			rules.AddArea (rulesArea);
			
			rulesArea = new RulesArea (currStartParts+5, new Vector2 (-sm, sm));
			rulesArea.AddConflict (1);
			rules.AddArea (rulesArea);
			
			rulesArea = new RulesArea (currStartParts+5, new Vector2 (sm, sm));
			rulesArea.AddConflict (2);
			rules.AddArea (rulesArea);
			
			rulesArea = new RulesArea (currStartParts+5, new Vector2 (-sm, -sm));
			rulesArea.AddConflict (3);
			rules.AddArea (rulesArea);
			
			rulesArea = new RulesArea (currStartParts+5, new Vector2 (sm, -sm));
			rulesArea.AddConflict (4);
			rules.AddArea (rulesArea);
			
			// Templates are the same as in the earlier five-area set on offset +0. Only the sprite
			// differs.
			TileTemplate tt = new TileTemplate (1);
			rules.AddPartTemplate (tt);
			tt = new TileTemplate (1);
			rules.AddPartTemplate (tt);
			tt = new TileTemplate (2);
			rules.AddPartTemplate (tt);
			tt = new TileTemplate (2);
			rules.AddPartTemplate (tt);
			tt = new TileTemplate (3);
			rules.AddPartTemplate (tt);
			
			var ga = new int[] {1,4};
			tt = new TileTemplate (ga);
			rules.AddHoleTemplate (tt);
			ga = new int[] {2,3};
			tt = new TileTemplate (ga);
			rules.AddHoleTemplate (tt);
			ga = new int[] {0,2,3};
			tt = new TileTemplate (ga);
			rules.AddHoleTemplate (tt);
			ga = new int[] {0,1,4};
			tt = new TileTemplate (ga);
			rules.AddHoleTemplate (tt);
			ga = new int[] {1,2,3,4};
			tt = new TileTemplate (ga);
			rules.AddHoleTemplate (tt);
			rules.AddHoleTemplate (tt);
			ga = new int[] {1,2,3,4};
			tt = new TileTemplate (ga);
			rules.AddHoleTemplate (tt);
			ga = new int[] {0,1,2,3,4};
			tt = new TileTemplate (ga);
			rules.AddHoleTemplate (tt);
			ga = new int[] {0,1,2,3,4};
			tt = new TileTemplate (ga);
			rules.AddHoleTemplate (tt);
			ga = new int[] {0,1,2,3,4};
			tt = new TileTemplate (ga);
			rules.AddHoleTemplate (tt);
			
			this.rules.Add(rules);
		}
		
		{
			int currStartParts = currStart + simpleTileSprites.Length + notesTileSprites.Length + youngTileSprites.Length + artTileSprites.Length;
			if (currStartParts + spritePartsBases.Length > GameConfig.sprites.Count())
			{
				Debug.LogError ("Added less sprites (" + GameConfig.sprites.Count() + ") than needed for rules (" + spritePartsBases.Length + ")");
				return;
			}
			
			float sm = 0.33f;
			
			GameRulesGeometry rules = new GameRulesGeometry (false, 1);
			RulesArea rulesArea;
			
			// Five-area layout on the first part-base sprite, matching the earlier set.
			rulesArea = new RulesArea (currStartParts+0, new Vector2 (0, 0));
			rulesArea.AddConflict (0);
			rules.AddArea (rulesArea);
			
			rulesArea = new RulesArea (currStartParts+0, new Vector2 (-sm, sm));
			rulesArea.AddConflict (1);
			rules.AddArea (rulesArea);
			
			rulesArea = new RulesArea (currStartParts+0, new Vector2 (sm, sm));
			rulesArea.AddConflict (2);
			rules.AddArea (rulesArea);
			
			rulesArea = new RulesArea (currStartParts+0, new Vector2 (-sm, -sm));
			rulesArea.AddConflict (3);
			rules.AddArea (rulesArea);
			
			rulesArea = new RulesArea (currStartParts+0, new Vector2 (sm, -sm));
			rulesArea.AddConflict (4);
			rules.AddArea (rulesArea);
			
			// Only two part templates here, built from 1 and 2, unlike the five in the earlier set
			// with the same layout.
			TileTemplate tt = new TileTemplate (1);
			rules.AddPartTemplate (tt);
			tt = new TileTemplate (2);
			rules.AddPartTemplate (tt);
			
			var ga = new int[] {1,4};
			tt = new TileTemplate (ga);
			rules.AddHoleTemplate (tt);
			ga = new int[] {2,3};
			tt = new TileTemplate (ga);
			rules.AddHoleTemplate (tt);
			ga = new int[] {0,2,3};
			tt = new TileTemplate (ga);
			rules.AddHoleTemplate (tt);
			ga = new int[] {0,1,4};
			tt = new TileTemplate (ga);
			rules.AddHoleTemplate (tt);
			ga = new int[] {1,2,3,4};
			tt = new TileTemplate (ga);
			rules.AddHoleTemplate (tt);
			rules.AddHoleTemplate (tt);
			ga = new int[] {1,2,3,4};
			tt = new TileTemplate (ga);
			rules.AddHoleTemplate (tt);
			ga = new int[] {0,1,2,3,4};
			tt = new TileTemplate (ga);
			rules.AddHoleTemplate (tt);
			ga = new int[] {0,1,2,3,4};
			tt = new TileTemplate (ga);
			rules.AddHoleTemplate (tt);
			ga = new int[] {0,1,2,3,4};
			tt = new TileTemplate (ga);
			rules.AddHoleTemplate (tt);
			
			this.rules.Add(rules);
		}

		// nuevo tiles, second variant
		{
			// Recomputes both starts without a range check and passes true to AddNuevoRules.
			int currStartParts = currStart + simpleTileSprites.Length + notesTileSprites.Length + youngTileSprites.Length + artTileSprites.Length;
			int currNuevoStart = currStartParts + spritePartsBases.Length + orangeTileSprites.Length + digitsTileSprites.Length + sudokuTileSprites.Length;

			GameRulesGeometry rules = new GameRulesGeometry (false, 1);
			AddNuevoRules (rules, currNuevoStart, currStartParts, true);

			TileTemplate tt = new TileTemplate (5);
			rules.AddHoleTemplate (tt);

			tt = new TileTemplate (4);
			rules.AddHoleTemplate (tt);

			tt = new TileTemplate (1);
			rules.AddPartTemplate (tt);

			this.rules.Add(rules);
		}

		// 5x5 grid of squares
		{
			int currStartParts = currStart + simpleTileSprites.Length + notesTileSprites.Length + youngTileSprites.Length + artTileSprites.Length;
			// Same pitch as the ART squares, but this grid keeps the centre cell.
			float sm = 0.1875f * GameConfig.tileSizeScale;

			GameRulesGeometry rules = new GameRulesGeometry (false, 1);

			int conflictIdx = 0;
			// Conflict ids run from 0 to 24 row by row: id = (y+2)*5 + (x+2), so the centre is 12.
			for (int y = -2; y < 3; ++y)
			{
				float posY = y * sm;
				for (int x = -2; x < 3; ++x)
				{
					float posX = x * sm;
					// All 25 cells show the third part-base sprite (offset +2).
					RulesArea rulesArea = new RulesArea (currStartParts+2, new Vector2 (posX, posY));
					rulesArea.AddConflict (conflictIdx);
					rules.AddArea (rulesArea);
					conflictIdx += 1;
				}
			}

			// One part template built from 1, and hole templates built from the counts 10, 12 and
			// 14.
			TileTemplate tt = new TileTemplate (1);
			rules.AddPartTemplate (tt);
			tt = new TileTemplate (10);
			rules.AddHoleTemplate (tt);
			tt = new TileTemplate (12);
			rules.AddHoleTemplate (tt);
			tt = new TileTemplate (14);
			rules.AddHoleTemplate (tt);

			this.rules.Add(rules);
		}

		// final tiles
		{
			int imagesCount = finalTileSprites.Length;
			// The final group starts after every group listed before it, including nuevo.
			int currStartFinal = currStart + simpleTileSprites.Length + notesTileSprites.Length + youngTileSprites.Length + artTileSprites.Length + spritePartsBases.Length + orangeTileSprites.Length + digitsTileSprites.Length + sudokuTileSprites.Length + nuevoTileSprites.Length;
			if (imagesCount + currStartFinal > GameConfig.sprites.Count())
			{
				Debug.LogError ("Added less sprites (" + GameConfig.sprites.Count() + ") than images (" + imagesCount + ")");
				return;
			}
			
			// Back to the single-image pattern: (true, 2), one centred area per sprite, all
			// sharing conflict id 0.
			GameRulesGeometry rules = new GameRulesGeometry (true, 2);
			for (int i = currStartFinal; i < currStartFinal+imagesCount; ++i)
			{
				RulesArea rulesArea = new RulesArea (i, new Vector2 (0, 0));
				rulesArea.AddConflict (0);
				rules.AddArea (rulesArea);
			}
			
			TileTemplate tt = new TileTemplate (1);
			rules.AddHoleTemplate (tt);
			rules.AddPartTemplate (tt);
			
			// A single pool of 16 numbers, all between 0 and 19.
			rules.AddAreaPool(new int[]{0,1,2,3,4,5,6,7,9,11,12,15,16,17,18,19});

			this.rules.Add(rules);
		}
		
		// snowflakes tiles
		{
			int imagesCount = snowflakesTileSprites.Length;
			// Snowflakes follow the final group in the sprite list.
			int currStartSnowflakes = currStart + simpleTileSprites.Length + notesTileSprites.Length + youngTileSprites.Length + artTileSprites.Length + spritePartsBases.Length + orangeTileSprites.Length + digitsTileSprites.Length + sudokuTileSprites.Length + nuevoTileSprites.Length + finalTileSprites.Length;
			if (imagesCount + currStartSnowflakes > GameConfig.sprites.Count())
			{
				Debug.LogError ("Added less sprites (" + GameConfig.sprites.Count() + ") than images (" + imagesCount + ")");
				return;
			}
			
			GameRulesGeometry rules = new GameRulesGeometry (true, 2);
			for (int i = currStartSnowflakes; i < currStartSnowflakes+imagesCount; ++i)
			{
				RulesArea rulesArea = new RulesArea (i, new Vector2 (0, 0));
				rulesArea.AddConflict (0);
				rules.AddArea (rulesArea);
			}
			
			TileTemplate tt = new TileTemplate (1);
			rules.AddHoleTemplate (tt);
			rules.AddPartTemplate (tt);
			
			// One small pool of four numbers.
			rules.AddAreaPool(new int[]{0,4,5,7 });

			this.rules.Add(rules);
		}

		// gifts tiles
		{
			int imagesCount = giftsTileSprites.Length;
			// Gifts follow the snowflakes group.
			int currStartGifts = currStart + simpleTileSprites.Length + notesTileSprites.Length + youngTileSprites.Length + artTileSprites.Length + spritePartsBases.Length + orangeTileSprites.Length + digitsTileSprites.Length + sudokuTileSprites.Length + nuevoTileSprites.Length + finalTileSprites.Length + snowflakesTileSprites.Length;
			if (imagesCount + currStartGifts > GameConfig.sprites.Count())
			{
				Debug.LogError ("Added less sprites (" + GameConfig.sprites.Count() + ") than images (" + imagesCount + ")");
				return;
			}
			
			GameRulesGeometry rules = new GameRulesGeometry (true, 2);
			for (int i = currStartGifts; i < currStartGifts+imagesCount; ++i)
			{
				RulesArea rulesArea = new RulesArea (i, new Vector2 (0, 0));
				rulesArea.AddConflict (0);
				rules.AddArea (rulesArea);
			}
			
			TileTemplate tt = new TileTemplate (1);
			rules.AddHoleTemplate (tt);
			rules.AddPartTemplate (tt);
			
			rules.AddAreaPool(new int[]{4,5,6,9,12,16});
			rules.AddAreaPool(new int[]{1,6,7,8,11,13,14,16,18,19});
			// Windowed pools over 0 to 19: windows 6 and 12 ascending with 0.1f, then window 14
			// descending with 0.2f.
			rules.AddAreaPoolWithWindow (new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19 }, 6, 0f, 0.1f);
			rules.AddAreaPoolWithWindow (new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19 }, 12, 0f, 0.1f);
			rules.AddAreaPoolWithWindow (new int[] { 19, 18, 17, 16, 15, 14, 13, 12, 11, 10, 9, 8, 7, 6, 5, 4, 3, 2, 1, 0}, 14, 0f, 0.2f);

			this.rules.Add(rules);
		}
		
		// cookies tiles
		{
			int imagesCount = cookiesTileSprites.Length;
			// Cookies follow the gifts group.
			int currStartCookies = currStart + simpleTileSprites.Length + notesTileSprites.Length + youngTileSprites.Length + artTileSprites.Length + spritePartsBases.Length + orangeTileSprites.Length + digitsTileSprites.Length + sudokuTileSprites.Length + nuevoTileSprites.Length + finalTileSprites.Length + snowflakesTileSprites.Length + giftsTileSprites.Length;
			if (imagesCount + currStartCookies > GameConfig.sprites.Count())
			{
				Debug.LogError ("Added less sprites (" + GameConfig.sprites.Count() + ") than images (" + imagesCount + ")");
				return;
			}
			
			GameRulesGeometry rules = new GameRulesGeometry (true, 2);
			for (int i = currStartCookies; i < currStartCookies+imagesCount; ++i)
			{
				RulesArea rulesArea = new RulesArea (i, new Vector2 (0, 0));
				rulesArea.AddConflict (0);
				rules.AddArea (rulesArea);
			}
			
			TileTemplate tt = new TileTemplate (1);
			rules.AddHoleTemplate (tt);
			rules.AddPartTemplate (tt);
			
			rules.AddAreaPool(new int[]{3,4,7,10,12 });
			rules.AddAreaPool(new int[]{3,5,6,9,13,14,15,16});
			rules.AddAreaPoolWithWindow (new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19 }, 6, 0f, 0.1f);
			rules.AddAreaPoolWithWindow (new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19 }, 12, 0f, 0.1f);
			rules.AddAreaPoolWithWindow (new int[] { 19, 18, 17, 16, 15, 14, 13, 12, 11, 10, 9, 8, 7, 6, 5, 4, 3, 2, 1, 0}, 14, 0f, 0.2f);
			
			this.rules.Add(rules);
		}
			
		// cookies_dec tiles
		{
			int imagesCount = cookDecTileSprites.Length;
			// Cookie decorations are the last group counted here. Their start is the sum of all
			// thirteen earlier group lengths.
			int currStartCookDec = currStart + simpleTileSprites.Length + notesTileSprites.Length + youngTileSprites.Length + artTileSprites.Length + spritePartsBases.Length + orangeTileSprites.Length + digitsTileSprites.Length + sudokuTileSprites.Length + nuevoTileSprites.Length + finalTileSprites.Length + snowflakesTileSprites.Length + giftsTileSprites.Length + cookiesTileSprites.Length;
			if (imagesCount + currStartCookDec > GameConfig.sprites.Count())
			{
				Debug.LogError ("Added less sprites (" + GameConfig.sprites.Count() + ") than images (" + imagesCount + ")");
				return;
			}
			
			GameRulesGeometry rules = new GameRulesGeometry (true, 2);
			for (int i = currStartCookDec; i < currStartCookDec+imagesCount; ++i)
			{
				RulesArea rulesArea = new RulesArea (i, new Vector2 (0, 0));
				rulesArea.AddConflict (0);
				rules.AddArea (rulesArea);
			}
			
			// This set gets the shared hole and part template but no pools.
			TileTemplate tt = new TileTemplate (1);
			rules.AddHoleTemplate (tt);
			rules.AddPartTemplate (tt);
			
			// This is the last rule set this method adds to this.rules.
			this.rules.Add(rules);
		}
	}
}
