/*
 * Covers the menus, world streaming, scoring, difficulty and enemy spawning. The menu test
 * registers and loads scenes by name and steps EngineHost by hand; the other tests go through
 * TestGame's Load and Run. Pieces returns the world's children in sibling order as WorldPiece
 * components, and the streaming test relies on that order running from the oldest piece to the
 * newest.
 */
using System.Linq;

using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

using static TestGame;

/// <summary>
/// Jobs 1 to 4: the menus, the endless world, the score and game over, difficulty and spawning.
/// </summary>
public class WorldTests
{
    private static WorldPiece[] Pieces()
    {
        return Enumerable.Range(0, world.transform.childCount).Select(i => world.transform.GetChild(i).GetComponent<WorldPiece>()).ToArray();
    }

    [Fact]
    public void MainMenuShowsTheLastScorePlaysAndQuits()
    {
        // endScore is static, so it carries into the menu scene loaded next.
        GameInfo.endScore = 42;
        Scenes.Register();
        SceneManager.LoadScene("MainMenu");
        EngineHost.Step();
        var t_Menu = Find<MainMenu>();
        Assert.Equal("42", t_Menu.highscoreText.text);

        // Play switches to GameScene at once, and the player exists with no step in between.
        t_Menu.Play();
        Assert.Equal("GameScene", EngineHost.activeScene);
        Assert.NotNull(World.instance.playerCharacter);

        SceneManager.LoadScene("MainMenu");
        Find<MainMenu>().Quit();
        Assert.True(EngineHost.quitRequested);
    }

    [Fact]
    public void WorldStreamsPiecesAheadAndRemovesThoseFarBehind()
    {
        Load();
        Run(0.1f);
        var t_Start = Pieces();
        Assert.Equal(0, t_Start[0].transform.position.x);
        Assert.True(t_Start.Last().transform.position.x - player.transform.position.x >= world.pieceMinimalBuffer);

        // 25 seconds walking right passes x 90; pieces stay more than pieceMinimalBuffer ahead and
        // less than pieceMaxBuffer behind, so the starting piece must be gone.
        Run(25, KeyCode.D);
        var t_Pieces = Pieces();
        float t_X    = player.transform.position.x;
        Assert.True(t_X > 90);
        Assert.True(t_Pieces.Last().transform.position.x - t_X > world.pieceMinimalBuffer);
        Assert.True(t_X - t_Pieces[0].transform.position.x < world.pieceMaxBuffer);
        Assert.DoesNotContain(t_Start[0], t_Pieces);
        for (var i = 1; i < t_Pieces.Length; i++)
        {
            // Pieces are 20 apart, and each one's previous is its left neighbour.
            Assert.Equal(t_Pieces[i - 1].transform.position.x + 20, t_Pieces[i].transform.position.x, 3);
            Assert.Same(t_Pieces[i - 1], t_Pieces[i].previous);
        }

        // The end-of-world object stands 10 behind the first piece: first piece at 80 puts it at
        // 70.
        Assert.Equal(t_Pieces[0].transform.position.x - 10, world.endOfWorldObject.transform.position.x, 3);
        // ClampToWorld keeps x and bounds z to between -10 and 10.
        Assert.Equal(new Vector3(3, 0, 10), world.ClampToWorld(new Vector3(3, 0, 50)));
        Assert.Equal(new Vector3(3, 0, -10), world.ClampToWorld(new Vector3(3, 0, -50)));
    }

    [Fact]
    public void ScoreIsTheFurthestXAndGameOverShowsIt()
    {
        Load();
        Run(3, KeyCode.D);
        Run(0.04f);
        int t_Score = world.GetScore();
        // The score is the furthest x cut to an int, and walking back lowers x but not the score.
        Assert.Equal((int)player.transform.position.x, t_Score);

        Run(2, KeyCode.A);
        Assert.True(player.transform.position.x < t_Score);
        Assert.Equal(t_Score, world.GetScore());

        // The killing hit ends the game; endScore keeps the score, and one step later the game
        // over scene's MainMenu shows it.
        player.OnHit(1, true);
        Run(0.04f);
        Assert.Equal("GameOverScene", EngineHost.activeScene);
        Assert.Equal(t_Score, GameInfo.endScore);
        EngineHost.Step();
        Assert.Equal(t_Score.ToString(), Find<MainMenu>().highscoreText.text);
    }

    [Fact]
    public void SpawnShareGrowsWithDistanceAndKills()
    {
        Load();
        Run(2, KeyCode.D);
        Run(0.04f);
        float t_X = player.transform.position.x;
        // With difficultyPerMeter 0.01 at x 40 the share is 0.4; two kills at a modifier of 0.5
        // double it to 0.8.
        Assert.Equal(world.difficultyPerMeter * t_X, world.enemySpawnPercentage, 4);

        world.OnEnemyKilled();
        world.OnEnemyKilled();
        Run(0.02f);
        Assert.Equal(world.difficultyPerMeter * (1 + 2 * world.difficultyModifierPerKill) * t_X, world.enemySpawnPercentage, 4);
    }

    [Fact]
    public void NewPieceKeepsItsShareOfEnemiesAndWakesThemOnceTheNavmeshIsBuilt()
    {
        Load();
        Run(0.1f);
        // The count includes the piece about to be added.
        int t_Chain = world.transform.childCount + 1;
        world.AddPiece(world.prefabPieceOptions[0]);
        var t_Piece = Pieces().Last();
        world.enemySpawnPercentage = 0.3f;
        // Clearing the log leaves only messages written from here on.
        output.GetStringBuilder().Clear();

        // One step in, the piece has no enemies yet; after 0.2 seconds two remain, and
        // world.enemies lists the same ones.
        EngineHost.Step();
        var t_Kept = t_Piece.GetComponentsInChildren<EnemyBase>();
        Assert.Empty(t_Kept);
        Assert.Empty(world.enemies);

        Run(0.2f);
        t_Kept = t_Piece.GetComponentsInChildren<EnemyBase>();
        Assert.Equal(2, t_Kept.Length);
        Assert.Equal(t_Kept.OrderBy(p_Enemy => p_Enemy.name), world.enemies.OrderBy(p_Enemy => p_Enemy.name));
        // Split yields one more part than there are messages: 5 children before the add give
        // t_Chain 6, so the message must appear 11 times.
        Assert.Equal(2 * t_Chain - 1, output.ToString().Split("Yay we built moar.").Length - 1);
    }
}
