using System;
using System.IO;
using System.Reflection;

using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the example's game scene, with the extra objects a test builds the way the scene builds
/// them, and drives the loop.
/// </summary>
public static class TestGame
{
    public static StringWriter output;

    public static World               world  => World.instance;
    public static PlayerCharacterBase player => World.instance.playerCharacter;

    public static void Load(Action p_Extra = null)
    {
        UnityEngine.Random.InitState(7);
        output            = new StringWriter();
        EngineHost.output = output;
        EngineHost.HoldKeys();
        Scenes.Register();
        EngineHost.RegisterScene("TestScene", () =>
        {
            Scenes.BuildGame();
            p_Extra?.Invoke();
        });
        SceneManager.LoadScene("TestScene");
    }

    public static void Run(float p_Seconds, params KeyCode[] p_Keys)
    {
        RunUntil(() => false, p_Seconds, p_Keys);
    }

    /// <summary>
    /// Steps until the condition holds or the time is up; returns the condition.
    /// </summary>
    public static bool RunUntil(Func<bool> p_Condition, float p_MaxSeconds, params KeyCode[] p_Keys)
    {
        EngineHost.HoldKeys(p_Keys);
        for (var i = 0; i < Math.Round(p_MaxSeconds / Time.fixedDeltaTime) && !p_Condition(); i++)
        {
            EngineHost.Step();
        }

        EngineHost.HoldKeys();
        return p_Condition();
    }

    public static T Find<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }

    public static EnemyBase Enemy(string p_Name, Vector3 p_Position)
    {
        return Scenes.MakeEnemy(new GameObject("Village"), p_Name, p_Position);
    }

    /// <summary>
    /// Nightfall within the next step.
    /// </summary>
    public static void EndDay()
    {
        Find<DayNightCycle>().progress = 0.9999f;
    }

    public static object Private(object p_Target, string p_Field)
    {
        return p_Target.GetType().GetField(p_Field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(p_Target);
    }
}
