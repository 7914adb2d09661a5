/*
 * Builds an endless strip of world pieces along +x around the player, keeps a singleton for others
 * to reach it, and tracks score and enemy spawn difficulty. Pieces are placed side by side at
 * placementPosition. New ones are added ahead while the player nears the last one, and old ones
 * are destroyed once the player is far enough past the first, with the end-of-world object
 * following the back edge. Game over stores the score and loads the game over scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class World: MonoBehaviour
{
    public List<EnemyBase> bodies = new List<EnemyBase>();
    public List<EnemyBase> enemies = new List<EnemyBase>();

    public Vector3 impossiblePosition = new Vector3(0, 6969, 0);

    private static World s_Instance;
    public static World instance
    {
        get
        {
            return s_Instance;
        }
    }

    /// <summary>
    /// x is the lowest and y the highest allowed z.
    /// </summary>
    public Vector2 zBoundaries;

    public PlayerCharacterBase playerCharacter;

    public List<WorldPiece> prefabPieceOptions = new List<WorldPiece>();

    private List<WorldPiece> m_Pieces = new List<WorldPiece>();
    public float pieceMinimalBuffer = 100.0f;
    public float pieceMaxBuffer = 200.0f;

    /// <summary>
    /// Front edge of the last placed piece along x; each new piece is centred half its width beyond
    /// it.
    /// </summary>
    private Vector3 placementPosition;

    public float difficultyPerMeter = 0.0001f;
    public float difficultyModifierPerKill = 0.05f;
    /// <summary>
    /// Grows by difficultyModifierPerKill with each reported kill and multiplies the distance-based
    /// spawn share.
    /// </summary>
    private float difficultyKillModified = 1.0f;

    public float enemySpawnPercentage;

    public WorldPiece startingPiece;

    public GameObject endOfWorldObject;

    private int currentScore;

    private void Awake()
    {
        placementPosition = new Vector3(-pieceMinimalBuffer, 0, 0);
        endOfWorldObject.transform.position = placementPosition;
        s_Instance = this;
        // Starting at minus half the width centres the starting piece on x = 0. With width 100 it
        // sits at 0, then 100-wide pieces go at 100 and onward until the front edge reaches
        // pieceMinimalBuffer.
        placementPosition.x = -startingPiece.width * 0.5f;
        AddPiece(startingPiece);
        while (placementPosition.x < pieceMinimalBuffer)
        {
            AddRandomPiece();
        }
    }

    private void FixedUpdate()
    {
        CheckMaxBuffer();
        CheckMinimalBuffer();

        // Example: at x = 2000 with the default 0.0001 per meter and a kill modifier of 1.5 the
        // share is 0.3. It is clamped to 0..1 and read by newly started pieces.
        enemySpawnPercentage = Mathf.Clamp01(difficultyPerMeter * difficultyKillModified * playerCharacter.transform.position.x);
    }

    private void Update()
    {
        if (playerCharacter)
        {
            if (playerCharacter.currentHealth <= 0)
            {
                // The end score is kept in GameInfo so the menu scene can show it after the load.
                GameInfo.endScore = GetScore();
                SceneManager.LoadScene("GameOverScene");
            }
        }
    }

    private void CheckMaxBuffer()
    {
        if (playerCharacter == null)
        {
            return;
        }

        if (m_Pieces.Count == 0)
        {
            return;
        }

        // Nothing is removed until the player is pieceMaxBuffer past the oldest piece's centre,
        // and at most one piece is removed per step.
        if (playerCharacter.transform.position.x - m_Pieces[0].transform.position.x < pieceMaxBuffer)
        {
            return;
        }

        // Remove oldest piece.
        m_Pieces[0].StopAllEnemies();
        Destroy(m_Pieces[0].gameObject);
        m_Pieces.RemoveAt(0);

        // Set EndOfWorld to back end of m_Pieces[0]
        Vector3 t_EndOfWorldPosition = m_Pieces[0].transform.position;
        t_EndOfWorldPosition.x -= m_Pieces[0].width * 0.5f;
        endOfWorldObject.transform.position = t_EndOfWorldPosition;
    }

    private void CheckMinimalBuffer()
    {
        if (playerCharacter == null)
        {
            return;
        }

        // A piece is added when the newest piece's centre is no more than pieceMinimalBuffer ahead
        // of the player, one per step.
        if (m_Pieces[m_Pieces.Count - 1].transform.position.x - playerCharacter.transform.position.x > pieceMinimalBuffer)
        {
            return;
        }

        AddRandomPiece();
    }

    public Vector3 ClampToWorld(Vector3 p_Vector)
    {
        p_Vector.z = Mathf.Clamp(p_Vector.z, zBoundaries.x, zBoundaries.y);
        return p_Vector;
    }

    public void AddRandomPiece()
    {
        WorldPiece t_Piece = GenerateWorldPiece();
        AddPiece(t_Piece);
    }

    public void AddPiece(WorldPiece p_WPTemplate)
    {
        placementPosition.x += p_WPTemplate.width * 0.5f;

        // Pieces are parented to the world and linked to the previous piece, which the navmesh
        // update walks backward.
        WorldPiece t_Piece = Instantiate(p_WPTemplate.gameObject, placementPosition, Quaternion.identity, transform).GetComponent<WorldPiece>();
        if (m_Pieces.Count != 0)
        {
            t_Piece.previous = m_Pieces[m_Pieces.Count - 1];
        }
        m_Pieces.Add(t_Piece);

        placementPosition.x += p_WPTemplate.width * 0.5f;
    }

    public WorldPiece GenerateWorldPiece()
    {
        // Uniform over the templates; the list must not be empty.
        int t_RandomIndex = Random.Range(0, prefabPieceOptions.Count);
        return prefabPieceOptions[t_RandomIndex];
    }

    public void OnEnemyKilled()
    {
        difficultyKillModified += difficultyModifierPerKill;
    }

    public int GetScore()
    {
        // Score is the furthest x reached, floored by the int cast and never below 0. For example,
        // x 12.7 scores 12, and walking back keeps that score.
        float t_Score = playerCharacter.transform.position.x;
        if (t_Score < 0.0f)
        {
            t_Score = 0.0f;
        }
        if (currentScore < t_Score)
        {
            currentScore = (int)t_Score;
        }
        return currentScore;
    }
}
