/*
 * Drives the board logic through xunit tests that build a board, place items and push shapes in
 * from its edges. Each test checks the resulting item locations, the ItemPositionMoveTo
 * notifications and the rows the board prints to EngineHost.log. Every test calls EngineHost.Reset
 * first, then uses the helpers: NewBoard for an empty generated board, Shape and Put to place
 * items, and Spy to record moves. EngineHost and NotificationCenter.DefaultCenter are static and
 * shared, so the assembly attribute turns off parallel runs; otherwise one test's reset could
 * clear another's objects mid-run.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Records the ItemPositionMoveTo notifications the board posts.
    public class MoveSpy : MonoBehaviour
    {
        /// <summary>
        /// One Hashtable per notification, in the order they were posted; the tests read its itemID
        /// and x keys.
        /// </summary>
        public List<Hashtable> moves = new List<Hashtable>();
        /// <summary>
        /// Matches the notification name that Spy registers; nothing in this file calls it
        /// directly.
        /// </summary>
        void ItemPositionMoveTo(NotificationCenter.Notification n) { moves.Add(n.data); }
    }

    public class BoardTests
    {
        /// <summary>
        /// Takes cell offsets as flat x, y pairs, so Shape(0, 0, 1, 0) is a two wide item with
        /// cells (0, 0) and (1, 0); an odd count reads past the end of the array on the last pair.
        /// </summary>
        static BBoardItem Shape(params int[] xy)
        {
            var cells = new List<BBoardCell>();
            for (int i = 0; i < xy.Length; i += 2) cells.Add(new BBoardCell(xy[i], xy[i + 1]));
            return new BBoardItem(cells.ToArray());
        }

        /// <summary>
        /// Writes only the item's origin cell and the item list, then refreshes the board with
        /// UpdateBoardCells before the item is used.
        /// </summary>
        static BBoardItem Put(BBoard b, int x, int y, BBoardItem item)
        {
            b.board[x][y].item = item;
            b.items.Add(item);
            b.UpdateBoardCells();
            return item;
        }

        static BBoard NewBoard()
        {
            var b = new BBoard();
            b.GenBoard();
            return b;
        }

        /// <summary>
        /// Registers after the test's EngineHost.Reset, so it sees only the notifications that test
        /// causes.
        /// </summary>
        static MoveSpy Spy()
        {
            MoveSpy spy = new GameObject("spy").AddComponent<MoveSpy>();
            NotificationCenter.DefaultCenter.AddObserver(spy, "ItemPositionMoveTo");
            return spy;
        }

        /// <summary>
        /// After PrintBoard these are its rows, top row first; on a 5 by 5 board, Rows(5) is the
        /// whole printed board.
        /// </summary>
        static List<string> Rows(int count) => EngineHost.log.Skip(EngineHost.log.Count - count).ToList();

        /// <summary>
        /// The MeshRenderer's local box gives Renderer.bounds that size, centred on the object's
        /// position.
        /// </summary>
        static T Part<T>(string name, Vector3 size) where T : Component
        {
            var go = new GameObject(name);
            go.AddComponent<MeshRenderer>().localBounds = new Bounds(Vector3.zero, size);
            return go.AddComponent<T>();
        }

        [Fact]
        public void IsoGameReleaseOnArrowPushesRow()
        {
            EngineHost.Reset();
            var cam = new GameObject("cam").AddComponent<Camera>();
            cam.transform.position = new Vector3(0, 0, -10);
            var game = new GameObject("game").AddComponent<BIsoGameController>();
            game.gameCam = cam;
            game.boardBg = Part<tk2dSlicedSprite>("bg", new Vector3(5, 5, 1));           // 5 by 5 cells of 1
            game.boardBgBottom = Part<tk2dSlicedSprite>("bgBottom", new Vector3(7, 7, 1)); // with the arrow ring
            game.arrowPrefab = Part<BArrowBox>("arrow", Vector3.one).transform;
            game.placerBlockPrefab = new GameObject("placer").AddComponent<tk2dSlicedSprite>().transform;
            game.inplaceBoxPrefab = new GameObject("box").AddComponent<tk2dSlicedSprite>().transform;
            // The first frame runs the controller's start-up: 20 arrows are four sides times five
            // lanes, and three boxes are placed, as the printed board shows.
            EngineHost.Frame();
            Assert.Equal(20, game.arrowsBoxes.Count);
            Assert.Equal(3, game.testboxes.Count);
            // The rows of the first printed board: the four rows before "Aa...", then that bottom
            // row.
            Assert.Equal(new[] { "...c.", "...C.", ".....", ".Bbb.", "Aa..." }, EngineHost.log.Skip(EngineHost.log.IndexOf("Aa...") - 4).Take(5));

            // Drag onto the left arrow of row 0 and release there: the 2 wide box slides 3 cells.
            Transform arrow = game.arrowsBoxes.First(a => a.GetComponent<BArrowBox>().direction == BBoard.BoardDirection.ToRight && a.GetComponent<BArrowBox>().index == 0);
            // The arrow's centre in screen pixels; the camera sits at z -10 looking along +z, so a
            // press there lands over the arrow.
            EngineHost.mousePosition = cam.WorldToScreenPoint(arrow.position);
            EngineHost.mouseHeld = true;
            // One frame with the button held picks the arrow up, and the grabbed box sits on the
            // arrow.
            EngineHost.Frame();
            Assert.Equal(arrow.position, game.currentGrabbingBox.position);
            EngineHost.mouseHeld = false;
            EngineHost.Frame();
            // Release, then run 1.5 seconds of frames so any timed movement finishes before
            // positions are read.
            EngineHost.RunSeconds(1.5f);
            // Row 0 is "Aa...": item A has its origin at x 0 and a second cell at x 1. A push to
            // the right moves its front from x 1 to x 4, which is 3 cells, so its origin ends at
            // (3, 0).
            Assert.Contains("step is 3", EngineHost.log);
            Assert.Equal(game.ConvertBoardPositionToWorld(3, 0), game.testboxes[0].position);
            Assert.True(game.canPlaceBoard);
        }

        [Fact]
        public void PushBlockedAtTheEdge()
        {
            EngineHost.Reset();
            BBoard b = NewBoard();
            BBoardItem row = Put(b, 0, 0, Shape(0, 0, 1, 0, 2, 0, 3, 0, 4, 0));   // fills row 0

            // Row 0 is full, so a one cell shape from the left cannot enter at all.
            Assert.Equal(0, b.GetMoveStepWhenPushItemShape(Shape(0, 0), BBoard.BoardDirection.ToRight, 0));
            // The tests expect 1 where a push is refused and 0 where it goes through; the full row
            // stays put.
            Assert.Equal(1, b.PushItemLengthFromOutside(2, BBoard.BoardDirection.ToLeft, 0, false));
            Assert.Equal(0, row.location.x);
            Assert.Equal(1, b.PushItemLengthFromOutside(2, BBoard.BoardDirection.ToTop, 4, true));   // lane 5 is off the board
            // Nothing in the way: the shape's front stops at the far edge.
            Assert.Equal(5, b.GetMoveStepWhenPushItemShape(Shape(0, 0), BBoard.BoardDirection.ToRight, 1));
            Assert.Equal(4, b.GetMoveStepWhenPushItemShape(Shape(0, 0), BBoard.BoardDirection.ToBottom, 2));
        }

        [Fact]
        public void PushMovesAChainThroughAMultiCellItem()
        {
            EngineHost.Reset();
            MoveSpy spy = Spy();
            BBoard b = NewBoard();
            BBoardItem p = Put(b, 1, 2, Shape(0, 0));
            BBoardItem q = Put(b, 2, 2, Shape(0, 0, 0, 1));   // two tall
            BBoardItem r = Put(b, 3, 3, Shape(0, 0));

            // p pushes q, q's upper cell pushes r; one more step would push r off.
            b.PushItemShape(Shape(0, 0), BBoard.BoardDirection.ToRight, 2, false);
            Assert.Equal((2, 2), (p.location.x, p.location.y));
            Assert.Equal((3, 2), (q.location.x, q.location.y));
            Assert.Equal((4, 3), (r.location.x, r.location.y));
            Assert.Equal(new[] { 100, 101, 102 }, spy.moves.Select(m => (int)m["itemID"]));
            b.PrintBoard();
            // Rows print from y 4 down to y 0, with an uppercase letter at an item's origin and
            // lowercase letters for its other cells. Row y 3 holds q's upper cell (b) and r (C);
            // row y 2 holds p (A) and q's origin (B).
            Assert.Equal(new[] { ".....", "...bC", "..AB.", ".....", "....." }, Rows(5));

            // A two wide straight shape from the top pushes both columns.
            Assert.Equal(0, b.PushItemLengthFromOutside(2, BBoard.BoardDirection.ToBottom, 2, false));
            Assert.Equal((2, 1), (p.location.x, p.location.y));
            Assert.Equal((3, 0), (q.location.x, q.location.y));
            Assert.Equal((4, 3), (r.location.x, r.location.y));
        }

        [Fact]
        public void TestOnlyLeavesTheBoardAlone()
        {
            EngineHost.Reset();
            MoveSpy spy = Spy();
            BBoard b = NewBoard();
            BBoardItem p = Put(b, 0, 1, Shape(0, 0, 1, 0));

            Assert.Equal(4, b.GetMoveStepWhenPushItemShape(Shape(0, 0), BBoard.BoardDirection.ToTop, 1));
            // With test set to true the push is only worked out; the asserts below check that the
            // board and the notifications are unchanged.
            b.PushItemShape(Shape(0, 0), BBoard.BoardDirection.ToTop, 0, true);
            Assert.Equal(0, b.PushItemLengthFromOutside(3, BBoard.BoardDirection.ToRight, 0, true));
            Assert.Equal((0, 1), (p.location.x, p.location.y));
            Assert.Empty(spy.moves);
            // 25 cells less the two that p fills.
            Assert.Equal(23, b.FindEmptyCells().Count);
            // A two tall shape at (1, 0) would overlap p's cell at (1, 1); at (2, 0) it fits, and
            // at (2, 4) its upper cell would be at y 5, off the board.
            Assert.False(b.CanItemPlaceToPositionPrecise(Shape(0, 0, 0, 1), 1, 0));
            Assert.True(b.CanItemPlaceToPositionPrecise(Shape(0, 0, 0, 1), 2, 0));
            Assert.False(b.CanItemPlaceToPositionPrecise(Shape(0, 0, 0, 1), 2, 4));
        }

        [Fact]
        public void MoveBackOneStepUndoesPushes()
        {
            EngineHost.Reset();
            MoveSpy spy = Spy();
            BBoard b = NewBoard();
            BBoardItem p = Put(b, 0, 0, Shape(0, 0));
            b.PushItemShape(Shape(0, 0), BBoard.BoardDirection.ToRight, 0, false);
            b.PushItemShape(Shape(0, 0), BBoard.BoardDirection.ToTop, 4, false);
            // p slides along row 0 to (4, 0), then up column 4 to (4, 4).
            Assert.Equal((4, 4), (p.location.x, p.location.y));

            // Each step back undoes the latest push that is left, the last one first.
            b.MoveBackOneStep();
            Assert.Equal((4, 0), (p.location.x, p.location.y));
            b.MoveBackOneStep();
            Assert.Equal((0, 0), (p.location.x, p.location.y));
            // Undoing also posts a move, and the last one has x 0.
            Assert.Equal(0, (int)spy.moves.Last()["x"]);
            int posts = spy.moves.Count;
            b.MoveBackOneStep();   // nothing left
            Assert.Equal((0, 0), (p.location.x, p.location.y));
            Assert.Equal(posts, spy.moves.Count);
            // The board cell at (0, 0) holds p again after the undo.
            Assert.Same(p, b.board[0][0].item);
        }

        [Fact]
        public void BTestPrintsItsPushes()
        {
            EngineHost.Reset();
            new GameObject("test").AddComponent<BTest>();
            // BTest does its work in the first frame.
            EngineHost.Frame();

            int first = EngineHost.log.IndexOf("push ToRight at 0, moved 3");
            Assert.True(first >= 5);
            string[] start = { ".....", ".C.b.", "...B.", ".....", "Aa..." };
            // The five rows printed before the push line are the starting board.
            Assert.Equal(start, EngineHost.log.Skip(first - 5).Take(5));
            // Five lines after the push line comes the bottom row of the next print: A moved 3
            // cells, from x 0 to x 3.
            Assert.Equal("...Aa", EngineHost.log[first + 5]);
            Assert.Equal(4, EngineHost.log.Count(l => l == "step back"));
            // Four steps back undo every push, so the last print matches the start.
            Assert.Equal(start, Rows(5));   // all pushes stepped back
        }

        [Fact]
        public void LevelMapAndGenerator()
        {
            EngineHost.Reset();
            var info = new BSimpleLevelInfo();
            info.GetOneLevel();
            Assert.Equal(3, info.chessboardWH);
            Assert.Equal(2, info.chessboardItems.Count);
            BBoardItem tall = info.chessboardItems[0];
            Assert.Equal((0, 2), (tall.location.x, tall.location.y));
            // The tall item's second cell is one below its origin.
            Assert.Equal((0, -1), (tall.cells[1].x, tall.cells[1].y));
            Assert.Equal((2, 1), (info.chessboardItems[1].location.x, info.chessboardItems[1].location.y));
            EngineHost.RegisterResource("lv", new TextAsset("[{\"map\": \"c10o10c2.c3.\\nc1.o1.c4.c5.\\nc6.c7.c8.c9.\\n............\"}]"));
            // The loaded map text replaces the level data for the next GetOneLevel call; the
            // counts and positions below follow from that map.
            info.GetOneLevel();   // ten items: "c1" is not read in "c10"
            BBoardItem first = info.chessboardItems[0], tenth = info.chessboardItems[9];
            Assert.Equal((10, 0, 2, 2, 3), (info.chessboardItems.Count, first.location.x, first.location.y, first.cells.Length, tenth.location.y));

            Assert.InRange(info.GetNewItem(5).cells.Length, 1, 2);

            // GenNewStyle prints the board before and after its pushes, each after a marker line;
            // the five lines after each marker are the rows.
            info.GenNewStyle(5);
            int gen = EngineHost.log.IndexOf("-----we have generate a board like this -------");
            int end = EngineHost.log.IndexOf("after that,we got the map like this.");
            List<string> before = EngineHost.log.GetRange(gen + 1, 5), after = EngineHost.log.GetRange(end + 1, 5);
            // Pushes move whole items and never push one off: the same marks remain.
            string Marks(List<string> rows) => new string(string.Concat(rows).Where(c => c != '.').OrderBy(c => c).ToArray());
            // Marks keeps only item cells, so between 4 and 10 cells were generated.
            Assert.InRange(Marks(before).Length, 4, 10);
            Assert.Equal(Marks(before), Marks(after));
            Assert.Contains("After the process.", EngineHost.log);
        }
    }
}
