/*
 * Gives the engine one builder per scene name; the engine runs the builder on each load and defers
 * every Awake until it returns, then wakes the components in the order they were added. Because of
 * this, fields assigned right after AddComponent are already set when Awake runs. The game scene
 * is built in dependency order: the World with its piece templates, the sun cycle and weather, the
 * player (whose face listens to the cycle's events), and last the HUD sized from the player's
 * health. Piece and cloud templates become prefabs, so they stay out of the loop and serve only
 * Instantiate.
 */
using System.Linq;
using System.Reflection;

using TMPro;
using Unity.AI.Navigation;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

/// <summary>
/// Builds the three scenes the game loads by name, in code, as their scene files would: objects,
/// components, field values, prefabs and the events wired in the inspector. Missing art is an empty
/// object or a named, silent clip.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Trees and bushes go on this layer, and the player's soft collider mask is 1 &lt;&lt; 8 =
    /// 256, which selects only this layer.
    /// </summary>
    public const int c_FoliageLayer = 8;

    public static void Register()
    {
        // Both menu scenes share one builder and differ only in the root object's name.
        EngineHost.RegisterScene("MainMenu", () => BuildMenu("MainMenu"));
        EngineHost.RegisterScene("GameScene", BuildGame);
        EngineHost.RegisterScene("GameOverScene", () => BuildMenu("GameOver"));
    }

    private static void BuildMenu(string p_Title)
    {
        var t_Canvas = new GameObject(p_Title);
        var t_Menu   = t_Canvas.AddComponent<MainMenu>();
        t_Menu.highscoreText = Child(t_Canvas, "ScoreText").AddComponent<TextMeshProUGUI>();
    }

    public static void BuildGame()
    {
        // World comes first: the player registers with World.instance in its Awake.
        var t_World = new GameObject("World").AddComponent<World>();
        t_World.zBoundaries        = new Vector2(-10, 10);
        t_World.pieceMinimalBuffer = 40;
        t_World.pieceMaxBuffer     = 60;
        t_World.difficultyPerMeter = 0.015f;
        t_World.endOfWorldObject   = new GameObject("EndOfWorld");
        // The starting piece comes from MakePiece directly, so it has trees, a bush and a fire but
        // no enemies.
        t_World.startingPiece      = MakePiece("StartPiece");
        t_World.prefabPieceOptions.Add(MakeEnemyPiece("FarmPiece", true));
        t_World.prefabPieceOptions.Add(MakeEnemyPiece("ForestPiece", false));
        // Making these prefabs also removes their components from the pending Awake list, so only
        // copies made by Instantiate ever run.
        foreach (var t_Piece in new[] { t_World.startingPiece }.Concat(t_World.prefabPieceOptions))
        {
            EngineHost.MakePrefab(t_Piece.gameObject);
        }

        var t_Cycle = new GameObject("Sun").AddComponent<DayNightCycle>();
        // One full cycle lasts 25 + 15 = 40 units of the cycle's time.
        t_Cycle.dayDuration   = 25;
        t_Cycle.nightDuration = 15;
        t_Cycle.gameObject.AddComponent<Light2D>();
        var t_SunColor = t_Cycle.gameObject.AddComponent<SunColor>();
        // The first and last keys share one colour, so the gradient ends where it starts.
        t_SunColor.gradient = new Gradient
        {
            colorKeys = new[]
            {
                new GradientColorKey(new Color(1, 0.95f, 0.8f), 0), new GradientColorKey(new Color(1, 0.5f, 0.2f), 0.5f),
                new GradientColorKey(new Color(0.2f, 0.2f, 0.5f), 0.75f), new GradientColorKey(new Color(1, 0.95f, 0.8f), 1),
            },
        };
        new GameObject("Weather").AddComponent<Weather>();

        var t_Player = MakePlayer(t_Cycle);

        var t_Hud = new GameObject("HUD").AddComponent<UISystem>();
        // MakePlayer has already set maxHealth to 6, giving six hearts named Heart0 to Heart5.
        t_Hud.healthHearts = new Image[t_Player.maxHealth];
        for (var i = 0; i < t_Hud.healthHearts.Length; i++)
        {
            t_Hud.healthHearts[i] = Child(t_Hud.gameObject, "Heart" + i).AddComponent<Image>();
        }

        t_Hud.staminaSlider = Child(t_Hud.gameObject, "Stamina").AddComponent<Slider>();
        t_Hud.highscoreText = Child(t_Hud.gameObject, "Score").AddComponent<TextMeshProUGUI>();
    }

    private static PlayerCharacterBase MakePlayer(DayNightCycle p_Cycle)
    {
        var t_Object = new GameObject("Player");
        // CharacterBase.Awake fetches the agent with GetComponent, so it must be present before
        // Awake runs.
        t_Object.AddComponent<NavMeshAgent>();
        var t_Player = t_Object.AddComponent<PlayerCharacterBase>();
        t_Player.maxHealth      = 6;
        t_Player.moveVelocity   = 4;
        // With a lethal flag, CharacterBase.OnHit drops health straight to 0.
        t_Player.lethalDamage   = true;
        t_Player.preAttackTime  = 0.5f;
        t_Player.postAttackTime = 0.5f;
        t_Object.AddComponent<PlayerBehaviourHuman>();
        var t_Wolf = t_Object.AddComponent<PlayerBehaviourWolf>();

        t_Player.humanAnimator = MakeGraphic(t_Object, "HumanGraphic");
        var t_Face = t_Player.humanAnimator.GetComponent<FaceSwap>();
        // Only the human graphic's face is wired to the cycle; the wolf graphic's FaceSwap gets no
        // listeners.
        p_Cycle.dayToNightEvent.AddListener(t_Face.ToggleFaceToNight);
        p_Cycle.nightToDayEvent.AddListener(t_Face.ToggleFaceToDay);
        t_Player.wolfAnimator = MakeGraphic(t_Object, "WolfGraphic");

        t_Wolf.bloodlustController = Child(t_Object, "BloodLust").AddComponent<BloodLustLineController>();
        // Status in Host reports the bloodlust target only while this renderer is enabled.
        t_Wolf.bloodlustController.lineRenderer = t_Wolf.bloodlustController.gameObject.AddComponent<LineRenderer>();

        var t_Soft = t_Object.AddComponent<SoftPhysicsCollider>();
        // The field must be declared on SoftPhysicsCollider itself, and the name must match
        // exactly, because SetSerialized looks fields up by name.
        SetSerialized(t_Soft, "m_CollisionRadius", 2.0f);
        SetSerialized(t_Soft, "m_Layermask", (LayerMask)(1 << c_FoliageLayer));

        var t_Clouds = Child(t_Object, "Sky").AddComponent<CloudSpawner>();
        t_Clouds.numberOfCloudsOnStart = 6;
        t_Clouds.cloudForward          = 100;
        t_Clouds.spawnCloudEvery       = new Vector2(10, 20);
        // MakeCloud builds a new cloud prefab on each call, once per player here.
        t_Clouds.prefab                = MakeCloud();

        var t_Mountains = Child(t_Object, "Mountains").AddComponent<MountainController>();
        t_Mountains.speed     = 0.5f;
        t_Mountains.mountains = new Transform[4];
        for (var i = 0; i < t_Mountains.mountains.Length; i++)
        {
            t_Mountains.mountains[i] = Child(t_Mountains.gameObject, "Mountain" + i).transform;
        }

        return t_Player;
    }

    private static Cloud MakeCloud()
    {
        var t_Cloud = new GameObject("Cloud").AddComponent<Cloud>();
        t_Cloud.minMaxSize     = new Vector2(1, 3);
        // The three shapes are children of the cloud, so MakePrefab below marks them as assets
        // too.
        t_Cloud.possibleClouds = new[] { Child(t_Cloud.gameObject, "Puff"), Child(t_Cloud.gameObject, "Wisp"), Child(t_Cloud.gameObject, "Bank") };
        EngineHost.MakePrefab(t_Cloud.gameObject);
        return t_Cloud;
    }

    /// <summary>
    /// A piece 20 wide with trees, a bush and a fire.
    /// </summary>
    private static WorldPiece MakePiece(string p_Name)
    {
        var t_Piece = new GameObject(p_Name).AddComponent<WorldPiece>();
        // Both the starting and the enemy pieces use this width and layout.
        t_Piece.width   = 20;
        t_Piece.navMesh = t_Piece.gameObject.AddComponent<NavMeshSurface>();
        MakeTree(t_Piece.gameObject, new Vector3(-6, 0, 6));
        MakeTree(t_Piece.gameObject, new Vector3(4, 0, -7));
        MakeBush(t_Piece.gameObject, new Vector3(0, 0, 1));
        Child(t_Piece.gameObject, "Fire", new Vector3(8, 0, 8)).AddComponent<FireController>();
        return t_Piece;
    }

    /// <summary>
    /// A piece with a guard, a patrol, a roamer and a plain villager; farm and forest set them up
    /// differently.
    /// </summary>
    private static WorldPiece MakeEnemyPiece(string p_Name, bool p_Farm)
    {
        var t_Piece = MakePiece(p_Name);
        var t_Guard = Behave<EnemyBehaviourGuard>(MakeEnemy(t_Piece.gameObject, "Guard", new Vector3(-4, 0, 3)));
        // Farm pieces use linear guard turns, a looping patrol and movement while seeing the
        // player; forest pieces use random turns, a mirrored patrol and no such movement.
        t_Guard.rotationMode = p_Farm ? EnemyBehaviourGuard.e_GuardRotation.Linear : EnemyBehaviourGuard.e_GuardRotation.Random;
        var t_Patrol = Behave<EnemyBehaviourPatrol>(MakeEnemy(t_Piece.gameObject, "Patrol", new Vector3(2, 0, -4)));
        t_Patrol.patrolMode                    = p_Farm ? EnemyBehaviourPatrol.e_PatrolMode.Loop : EnemyBehaviourPatrol.e_PatrolMode.Mirror;
        t_Patrol.points                        = new[] { new Vector3(6, 0, 0), new Vector3(-6, 0, 0), new Vector3(-6, 0, 6) };
        t_Patrol.allowMovementWhenSeeingPlayer = p_Farm;
        Behave<EnemyBehaviourRoam>(MakeEnemy(t_Piece.gameObject, "Roamer", new Vector3(6, 0, 2))).maxSingleStepRoamDistance = 8;
        // No behaviour is added, so defaultBehaviour stays unset for the villager.
        MakeEnemy(t_Piece.gameObject, "Villager", new Vector3(-8, 0, -2));
        return t_Piece;
    }

    /// <summary>
    /// An enemy with no behaviour (a plain villager, who idles) and a graphic carrying the animation
    /// controller, faces, random looks and voice.
    /// </summary>
    public static EnemyBase MakeEnemy(GameObject p_Piece, string p_Name, Vector3 p_Position)
    {
        var t_Object = Child(p_Piece, p_Name, p_Position);
        t_Object.AddComponent<NavMeshAgent>();
        var t_Enemy = t_Object.AddComponent<EnemyBase>();
        t_Enemy.maxHealth    = 2;
        t_Enemy.moveVelocity = 2.5f;
        t_Enemy.runModifier  = 1.6f;

        var t_Graphic = MakeGraphic(t_Object, "Graphic").gameObject;
        var t_Looks   = t_Graphic.AddComponent<RandomizeCharacter>();
        t_Looks.randomizables = new[]
        {
            new Randomizable { name = "Hat", collection = new[] { Collection(t_Graphic, "Cap"), Collection(t_Graphic, "Hood"), new ObjectCollection { objects = new GameObject[0] } } },
            new Randomizable { name = "Shirt", collection = new[] { Collection(t_Graphic, "RedShirt"), Collection(t_Graphic, "BlueShirt") } },
        };

        var t_Audio = t_Graphic.AddComponent<CharacterAudio>();
        // The source sits on the enemy object, not the graphic, so sounds are labelled with the
        // enemy's name, for example "[sound] Guard: hit".
        t_Audio.audioSource     = t_Object.AddComponent<AudioSource>();
        // Each clip carries only a name.
        t_Audio.deathAudio      = new AudioClip { name = "death cry" };
        t_Audio.hitAudio        = new AudioClip { name = "hit" };
        t_Audio.helpScreamAudio = new AudioClip { name = "scream for help" };
        return t_Enemy;
    }

    public static T Behave<T>(EnemyBase p_Enemy) where T : EnemyBehaviourBase, new()
    {
        var t_Behaviour = p_Enemy.gameObject.AddComponent<T>();
        // defaultBehaviour ends up as the last behaviour added through Behave.
        p_Enemy.defaultBehaviour = t_Behaviour;
        return t_Behaviour;
    }

    private static ObjectCollection Collection(GameObject p_Parent, string p_Name)
    {
        return new ObjectCollection { objects = new[] { Child(p_Parent, p_Name) } };
    }

    private static CharacterAnimationController MakeGraphic(GameObject p_Parent, string p_Name)
    {
        var t_Graphic    = Child(p_Parent, p_Name);
        var t_Controller = t_Graphic.AddComponent<CharacterAnimationController>();
        t_Controller.animator = t_Graphic.AddComponent<Animator>();
        var t_Face = t_Graphic.AddComponent<FaceSwap>();
        // Each graphic gets one neutral and one angry face as children.
        t_Face.neutralFaces = new[] { Child(t_Graphic, "NeutralFace").transform };
        t_Face.aggroFaces   = new[] { Child(t_Graphic, "AngryFace").transform };
        return t_Controller;
    }

    private static void MakeTree(GameObject p_Piece, Vector3 p_Position)
    {
        var t_Object = Child(p_Piece, "Tree", p_Position);
        t_Object.layer = c_FoliageLayer;
        t_Object.AddComponent<SphereCollider>().radius = 1;
        var t_Tree = t_Object.AddComponent<TreeScript>();
        t_Tree.sprite   = Child(t_Object, "Sprite").AddComponent<SpriteRenderer>();
        t_Tree.scaleMin = new Vector3(0.8f, 0.8f, 0.8f);
        t_Tree.scaleMax = new Vector3(1.2f, 1.5f, 1.2f);
        t_Tree.colorMin = new Color(0.2f, 0.4f, 0.1f);
        t_Tree.colorMax = new Color(0.4f, 0.8f, 0.3f);
        var t_Physics = t_Object.AddComponent<TreePhysics>();
        t_Physics.movedBones           = new[] { Child(t_Object, "Trunk").transform };
        t_Physics.leafBones            = new[] { Child(t_Object, "Leaf0").transform, Child(t_Object, "Leaf1").transform };
        t_Physics.rustlePositionOffset = 0.2f;
    }

    private static void MakeBush(GameObject p_Piece, Vector3 p_Position)
    {
        var t_Object = Child(p_Piece, "Bush", p_Position);
        t_Object.layer = c_FoliageLayer;
        t_Object.AddComponent<SphereCollider>().radius = 0.8f;
        t_Object.AddComponent<BushPhysics>().movedBones = new[] { Child(t_Object, "Branch").transform };
    }

    private static GameObject Child(GameObject p_Parent, string p_Name, Vector3 p_Position = default)
    {
        var t_Child = new GameObject(p_Name);
        // The parent is set without keeping world position, so p_Position is relative to the
        // parent; the default places the child at the parent's origin.
        t_Child.transform.SetParent(p_Parent.transform, false);
        t_Child.transform.localPosition = p_Position;
        return t_Child;
    }

    /// <summary>
    /// Sets a private [SerializeField] field, as the scene file does.
    /// </summary>
    public static void SetSerialized(object p_Target, string p_Field, object p_Value)
    {
        // GetField with NonPublic finds only fields on the runtime type itself, not private fields
        // of base classes; a missing name makes SetValue fail on null.
        p_Target.GetType().GetField(p_Field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(p_Target, p_Value);
    }
}
