/*
 * Tests the streamed terrain of scene 2. Leaving the farthest ModularTerrain's trigger attaches a
 * new piece at its end point, old pieces are parked for reuse, and each piece fills its spawn
 * points with mines, rocks, drones and scenery. LoadGame runs 30 frames so the start piece fills.
 * Spawned finds a piece's children by the "(Clone)" suffix that instantiated prefabs carry.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;

public class WorldTests : EngineTest {
    ModularTerrain start;
    Collider player;

    void LoadGame() {
        Load(2);
        Host.Step(30);
        start = Find<WorldStreamer>().Single().startObj;
        player = Find<Player>().Single().GetComponent<Collider>();
    }

    /// <summary>The player leaves the farthest piece's trigger; returns that piece.</summary>
    ModularTerrain RunOff() {
        ModularTerrain last = Find<ModularTerrain>().OrderBy(t => t.transform.position.z).Last();
        // Sending OnTriggerExit with the player's collider stands in for the player running off
        // the piece.
        Host.Send(last.gameObject, "OnTriggerExit", player);
        Host.Step(30);
        return last;
    }

    static GameObject[] Spawned(ModularTerrain piece, string prefab) {
        return Find<Transform>().Where(t => t.parent == piece.transform && t.gameObject.name == prefab + "(Clone)").Select(t => t.gameObject).ToArray();
    }

    [Fact]
    public void LeavingAPieceAttachesTheNextAtItsEnd() {
        LoadGame();
        RunOff();
        // The new piece is parented to the piece that was left and placed at its end point.
        ModularTerrain next = Find<ModularTerrain>().Single(t => t != start);
        Assert.Same(start.transform, next.transform.parent);
        Assert.Equal(start.endPoint.position, next.transform.position);
    }

    [Fact]
    public void EvictionKeepsMaxQueueAndNeverTheStartPiece() {
        LoadGame();
        // The first run-off leaves the start piece. From then on three pieces remain, the start
        // among them. The oldest evicted piece is deactivated, moved to (0, -100, -100) and has
        // its trigger enabled again.
        Assert.Same(start, RunOff());
        ModularTerrain oldest = Find<ModularTerrain>().Single(t => t != start);
        RunOff();
        for (int i = 0; i < 3; i++) {
            RunOff();
            Assert.Equal(3, Find<ModularTerrain>().Length);
            Assert.Contains(start, Find<ModularTerrain>());
        }
        Assert.False(oldest.gameObject.activeSelf);
        Assert.Equal(new Vector3(0, -100, -100), oldest.transform.position);
        Assert.True(oldest.trigger.enabled);
    }

    [Fact]
    public void APieceFillsDistinctSpawnPointsAndAsksOnce() {
        LoadGame();
        // The bounds mean each fill places from the minimum to one less than the maximum. The
        // spots are distinct and all on the piece's spawn points.
        foreach ((string prefab, Transform[] points, Vector2 range) in new[] { ("Mine", start.mineSpawn, start.minMaxMines), ("Rock", start.obstacleSpawn, start.minMaxObstacles), ("Drone", start.enemySpawn, start.minMaxEnemies) }) {
            Vector3[] spots = Spawned(start, prefab).Select(s => s.transform.position).ToArray();
            // Filled twice on its first activation, by OnEnable and by Start.
            Assert.InRange(spots.Length, 2 * range.x, 2 * (range.y - 1));
            Assert.Equal(spots.Length, spots.Distinct().Count());
            Assert.All(spots, spot => Assert.Contains(spot, points.Select(p => p.position)));
        }
        Assert.NotEmpty(Spawned(start, "Tree").Concat(Spawned(start, "Bush")));

        // Leaving the start piece a second time adds nothing, because each piece asks for its next
        // piece only once.
        RunOff();
        Host.Send(start.gameObject, "OnTriggerExit", player);
        Host.Step(30);
        Assert.Equal(2, Find<ModularTerrain>().Length);
    }

    [Fact]
    public void ARecycledPieceIsClearedAndRefilled() {
        LoadGame();
        GameObject[] before = Spawned(start, "Mine");
        // Disabling the piece enables its trigger again. Reactivating it a frame later removes the
        // old mines and spawns fresh ones.
        start.trigger.enabled = false;
        start.gameObject.SetActive(false);
        Assert.True(start.trigger.enabled);
        Host.Step();
        start.gameObject.SetActive(true);
        Host.Step(30);
        GameObject[] after = Spawned(start, "Mine");
        Assert.NotEmpty(after);
        Assert.Empty(after.Intersect(before));
    }

    [Fact]
    public void AMineHurtsOnlyThePlayer() {
        LoadGame();
        MineBehavior mine = Find<MineBehavior>().First();
        // A collider other than the player's does nothing. The player loses 10 of 100 health, the
        // mine is removed, and an explosion appears where it was.
        Host.Send(mine.gameObject, "OnTriggerEnter", start.trigger);
        Host.Step();
        Assert.Equal(100, Player.playerStats.health);
        Assert.Contains(mine, Find<MineBehavior>());

        Host.Send(mine.gameObject, "OnTriggerEnter", player);
        Host.Step();
        Assert.Equal(90, Player.playerStats.health);
        Assert.DoesNotContain(mine, Find<MineBehavior>());
        Assert.Equal(mine.transform.position, Find<Transform>().Single(t => t.gameObject.name == "Explosion(Clone)").position);
    }

    [Fact]
    public void RandomScaleDrawsEachAxisOrLocksToX() {
        GameObject free = Scenes.Root("Free");
        RandomScale freeScale = free.AddComponent<RandomScale>();
        freeScale.scaleXRange = new Vector2(1, 2);
        freeScale.scaleYRange = new Vector2(3, 4);
        freeScale.scaleZRange = new Vector2(5, 6);
        GameObject locked = Scenes.Root("Locked");
        RandomScale lockedScale = locked.AddComponent<RandomScale>();
        lockedScale.scaleXRange = new Vector2(2, 3);
        lockedScale.scaleYRange = lockedScale.scaleZRange = new Vector2(7, 8);
        lockedScale.lockScale = true;
        // The free scale draws each axis from its own range. The locked one copies x to all axes
        // and ignores the 7 to 8 ranges.
        Scenes.Wake(free, locked);
        Host.Step();

        Vector3 scale = free.transform.localScale;
        Assert.True(scale.x >= 1 && scale.x <= 2 && scale.y >= 3 && scale.y <= 4 && scale.z >= 5 && scale.z <= 6);
        scale = locked.transform.localScale;
        Assert.True(scale.x >= 2 && scale.x <= 3 && scale.y == scale.x && scale.z == scale.x);
    }
}
