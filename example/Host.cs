/*
 * Runs text commands against the game loop and prints what happens. The constructor points engine
 * output at the given writer and registers the scene builders. Start then loads the main menu.
 * Each Command either presses the menu's buttons, prints gizmo line counts, or holds keys for some
 * seconds while stepping the engine one fixed step at a time. After each command and each step,
 * CheckScene compares the engine's active scene with m_Scene, announces a change once, and for a
 * menu scene steps once more before printing its score. During a held run in GameScene, a Status
 * line is printed every 50th step.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;

using UnityEngine;

using Object = UnityEngine.Object;

/// <summary>
/// Does the engine host's part: runs the commands read from input against the loop and prints what the
/// scenes show.
/// </summary>
public class Host
{
    private readonly TextWriter m_Output;
    /// <summary>
    /// Compared with EngineHost.activeScene so each scene change is printed exactly once.
    /// </summary>
    private string m_Scene;

    public Host(TextWriter p_Output)
    {
        m_Output           = p_Output;
        // Engine log lines and sound prints go to the same writer as the host's own lines, so
        // everything appears in one ordered stream.
        EngineHost.output  = p_Output;
        // Registration has to come before Start, because requesting a scene that is not registered
        // throws.
        Scenes.Register();
    }

    public void Start()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
        CheckScene();
    }

    /// <summary>
    /// play, quit, gizmos, or [KEY ...] SECONDS.
    /// </summary>
    public void Command(string p_Line)
    {
        // A blank line gives no words, and a first word starting with # marks a comment; both
        // return without a scene check.
        var t_Words = p_Line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (t_Words.Length == 0 || t_Words[0].StartsWith("#"))
        {
            return;
        }

        var t_Menu = Object.FindObjectOfType<MainMenu>();
        switch (t_Words[0].ToLowerInvariant())
        {
            // The when guards send play or quit to the menu only if this scene has one; otherwise
            // the bare cases below report it.
            case "play" when t_Menu != null:
                t_Menu.Play();
                break;
            case "quit" when t_Menu != null:
                t_Menu.Quit();
                break;
            case "play":
            case "quit":
                m_Output.WriteLine("no menu in this scene");
                break;
            case "gizmos":
                foreach (var t_Drawn in EngineHost.DrawGizmos())
                {
                    m_Output.WriteLine("gizmos " + t_Drawn.Key.name + ": " + t_Drawn.Value.Count + " lines");
                }

                break;
            default:
                HoldAndRun(t_Words);
                break;
        }

        // Menu buttons may load a scene, so the change is announced here.
        CheckScene();
    }

    private void HoldAndRun(string[] p_Words)
    {
        // All words but the last are key names and the last is the duration: "W A 2" holds W and A
        // for 2 seconds, and a lone "3" steps with no keys held.
        var t_Keys = new KeyCode[p_Words.Length - 1];
        for (var i = 0; i < t_Keys.Length; i++)
        {
            // Matching ignores case; the first word that fails ends the command before any step
            // runs.
            if (!Enum.TryParse(p_Words[i], true, out t_Keys[i]))
            {
                m_Output.WriteLine("unknown key: " + p_Words[i]);
                return;
            }
        }

        // Invariant culture reads "1.5" the same everywhere; a lone unparsable word such as "foo"
        // is reported as an unknown command.
        if (!float.TryParse(p_Words[p_Words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out var t_Seconds))
        {
            m_Output.WriteLine("unknown command: " + string.Join(" ", p_Words));
            return;
        }

        EngineHost.HoldKeys(t_Keys);
        // Seconds become whole fixed steps: with a fixedDeltaTime of 0.02, 2 seconds gives 100
        // steps.
        int t_Steps = (int)Math.Round(t_Seconds / Time.fixedDeltaTime);
        for (var i = 0; i < t_Steps && !EngineHost.quitRequested; i++)
        {
            EngineHost.Step();
            CheckScene();
            // Time.time advances one fixedDeltaTime per step, so this fires on every 50th step.
            if (m_Scene == "GameScene" && Math.Round(Time.time / Time.fixedDeltaTime) % 50 == 0)
            {
                m_Output.WriteLine(Status());
            }
        }

        // With no keys the held set is cleared, releasing everything after each command.
        EngineHost.HoldKeys();
    }

    /// <summary>
    /// Prints a newly loaded scene and, once its Start has run, what its menu shows.
    /// </summary>
    private void CheckScene()
    {
        if (m_Scene == EngineHost.activeScene)
        {
            return;
        }

        m_Scene = EngineHost.activeScene;
        m_Output.WriteLine("== scene " + m_Scene);
        var t_Menu = Object.FindObjectOfType<MainMenu>();
        if (t_Menu != null)
        {
            // This extra step advances the game clock like any other.
            EngineHost.Step();
            m_Output.WriteLine("menu shows score: " + t_Menu.highscoreText.text);
        }
    }

    /// <summary>
    /// One line read off the HUD and the scene.
    /// </summary>
    public static string Status()
    {
        // Every part is looked up afresh; hearts count only if their colour equals Color.red, and
        // the bloodlust part appears only while its line renderer is enabled.
        var t_World   = World.instance;
        var t_Player  = t_World.playerCharacter;
        var t_Cycle   = Object.FindObjectOfType<DayNightCycle>();
        var t_Hud     = Object.FindObjectOfType<UISystem>();
        var t_Line    = t_Player.wolfBehaviour.bloodlustController.lineRenderer;
        var t_Enemies = t_World.enemies.Where(p_Enemy => p_Enemy != null)
                                       .Select(p_Enemy => p_Enemy.name + "@" + p_Enemy.transform.position.ToString() + " " + p_Enemy.currentState + " " + p_Enemy.susAmount.ToString("0"));
        return string.Format(CultureInfo.InvariantCulture,
            "t={0:0}s {1} {2:0.00} | {3} {4} at ({5:0.0}, {6:0.0}) | hearts {7} stamina {8:0.00} score {9} | enemies [{10}] | bodies {11} | pieces {12} | clouds {13} | wind {14:0.00}{15}",
            Time.time, t_Cycle.m_Night ? "night" : "day", t_Cycle.progress, t_Player.currentWereWolfState, t_Player.currentState,
            t_Player.transform.position.x, t_Player.transform.position.z, t_Hud.healthHearts.Count(p_Heart => p_Heart.color == Color.red),
            t_Hud.staminaSlider.value, t_Hud.highscoreText.text, string.Join(", ", t_Enemies), t_World.bodies.Count,
            t_World.transform.childCount, Object.FindObjectsOfType<Cloud>().Length, Weather.windStrength,
            t_Line.enabled ? " | bloodlust line to " + t_Player.wolfBehaviour.m_CurrentTargetEnemy?.name : "");
    }
}
