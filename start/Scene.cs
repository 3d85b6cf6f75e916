/*
 * Builds every object of the single scene inside one callback that Engine.LoadScene runs, so all
 * fields and listeners are set before any Awake is sent. Objects come in dependency order: camera,
 * hidden prefabs, grid and pathfinding, the managers, music, then the canvas with its HUD, panels,
 * main menu and narrative, and last the levels. The closing listeners chain the screens from the
 * main menu through the narrative and back again on game over.
 */
using System.Collections.Generic;
using Shapes;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the game's one scene in code, as the scene file and the inspector would hold it: every
/// object, field and wired event, and the assets (unit classes, levels, blank sprites and clips).
/// </summary>
public static class Scene
{
    /// <summary>
    /// LoadScene first destroys any scene already loaded, so Load can be called again to start
    /// afresh.
    /// </summary>
    public static void Load() => Engine.LoadScene(Build);

    static void Build()
    {
        new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 10, 0);
        // Prefabs are assets: kept under an inactive object, so only their copies take part.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        var tilePrefab = Child(prefabs, "Tile");
        tilePrefab.AddComponent<GridTile>();
        // The collider lets the pointer raycast find the tile, which then gets OnMouseOver and
        // raises its event.
        tilePrefab.AddComponent<BoxCollider>();
        tilePrefab.AddComponent<SpriteRenderer>();
        var grid = new GameObject("Grid").AddComponent<BattleGrid>();
        grid.gridSize = new Vector2Int(6, 5);
        grid.scale = 1f;
        grid.tileSpacing = 0.1f;
        grid.tilePrefab = tilePrefab;
        grid.InstantiateNewGrid();
        // Tiles are marked unwalkable only after InstantiateNewGrid has filled flattenedGrid.
        grid.flattenedGrid[2 * 6 + 2].isWalkable = false;
        grid.flattenedGrid[3 * 6 + 2].isWalkable = false;
        var pathfinding = new GameObject("Pathfinding").AddComponent<Pathfinding>();
        // Units get this pathfinding through the prefab field below, while EnemyManager reaches it
        // through Pathfinding.Instance.
        pathfinding.battleGrid = grid;

        var player = new GameObject("Player").AddComponent<PlayerManger>();
        player.maxBraveResource = 3;
        var battle = new GameObject("Battle").AddComponent<BattleManager>();
        battle.units = new List<Unit>();
        battle.enemyManager = battle.gameObject.AddComponent<EnemyManager>();
        battle.polyline = new GameObject("Arrow").AddComponent<Polyline>();
        battle.rectangle = new GameObject("Arrowhead").AddComponent<Rectangle>();
        // The arrowhead starts hidden, and View prints the move arrow only while it is enabled.
        battle.rectangle.enabled = false;

        // LevelManager copies this prefab for each unit of a level, so the fields set here are
        // shared by every unit.
        var unitPrefab = Child(prefabs, "Unit").AddComponent<Unit>();
        unitPrefab.gameObject.AddComponent<AudioSource>();
        // View leaves a unit off the grid while this sprite renderer is disabled.
        unitPrefab.sprite = Child(unitPrefab.gameObject, "Sprite").AddComponent<SpriteRenderer>();
        unitPrefab.pathfinding = pathfinding;
        unitPrefab.battle = battle;
        unitPrefab.movementSpeed = 0.2f;
        unitPrefab.turnSpeed = 0.1f;

        var music = new GameObject("Music").AddComponent<MusicManager>();
        music.audioSource = music.gameObject.AddComponent<AudioSource>();
        music.narrativeMusic = new AudioClip { name = "Narrative Theme" };

        var canvas = new GameObject("Canvas");
        // MenuManager sits on the canvas root, so IsMouseOverUI and the command's UIObjects search
        // every panel beneath it.
        var menus = canvas.AddComponent<MenuManager>();
        var hud = Child(canvas, "HUD");
        // Only objects with OnPointerOverUI count for IsMouseOverUI: the HUD here and each panel
        // made by Panel.
        hud.AddComponent<OnPointerOverUI>();
        battle.playerName = Text(hud, "Name");
        battle.hpAmount = Child(hud, "HP").AddComponent<Slider>();
        battle.hpBar = Child(hud, "HP Bar").AddComponent<Image>();
        player.cyclesNumber = Text(hud, "Cycles");
        battle.braveResourceText = Text(hud, "Brave Pool").gameObject;
        battle.braveText = Text(hud, "Brave Points").gameObject;
        Button(hud, "Rewind", battle.LoadRewindState);

        battle.initiative = Child(canvas, "Initiative").AddComponent<InitiativeManager>();
        battle.initiative.iconPrefab = Text(prefabs, "Icon").gameObject;

        var actions = Panel(canvas, "Actions");
        battle.actionsPanel = actions.AddComponent<ActionsMenu>();
        // Extra actions become further onClick listeners, run in the order given: Move calls
        // ChooseMove(true), then hides the action panel.
        battle.actionsPanel.moveButton = Button(actions, "Move", () => battle.ChooseMove(true), battle.HideActionPanel);
        battle.actionsPanel.attackButton = Button(actions, "Attack", battle.CheckForAttack, battle.HideActionPanel);
        battle.actionsPanel.skillsButton = Button(actions, "Skills", battle.CheckForHeal, battle.HideActionPanel);
        battle.actionsPanel.waitButton = Button(actions, "Wait", () => battle.ChooseMove(false));
        battle.actionsPanel.braveButton = Button(actions, "Brave", battle.ShowBravePanel, battle.StartBrave);

        // Made with Panel, so it starts hidden like Actions and Enemy Panel; ShowPanel swaps it
        // with Actions.
        battle.bravePanel = Panel(canvas, "Brave Panel");
        Button(battle.bravePanel, "+", () => battle.AddBrave(true));
        Button(battle.bravePanel, "-", () => battle.AddBrave(false));
        Button(battle.bravePanel, "Confirm", battle.ConfirmBrave);

        var enemyPanel = Panel(canvas, "Enemy Panel");
        battle.enemyMenu = enemyPanel.AddComponent<EnemyMenu>();
        battle.enemyMenu.unitName = Text(enemyPanel, "Unit");
        battle.enemyMenu.unitHealth = Text(enemyPanel, "Health");
        menus.actionPanel = actions;
        menus.bravePanel = battle.bravePanel;
        menus.enemyPanel = enemyPanel;

        // Main Menu and Narrative are plain children, active from the start, with awakeAlpha 1 and
        // 0, unlike the hidden panels made by Panel.
        var mainMenu = Child(canvas, "Main Menu");
        var mainFade = Fade(mainMenu, 1f);
        mainMenu.AddComponent<MainMenu>().canvasGroup = mainFade;
        Text(mainMenu, "Title", "Grid Tactics");
        // Play only fades the menu out; the listeners at the end carry on from there.
        Button(mainMenu, "Play", mainFade.FadeOut);

        var narrativePanel = Child(canvas, "Narrative");
        var narrativeFade = Fade(narrativePanel, 0f);
        var narrative = narrativePanel.AddComponent<NarrativeDisplay>();
        narrative.textDisplayDelay = 0.5f;
        narrative.textFadeInSpeed = 0.5f;
        for (int i = 1; i <= 4; i++)
        {
            narrative.textMeshes.Add(Text(narrativePanel, "Line " + i));
        }
        narrative.canAdvancePrompt = Text(narrativePanel, "Prompt");
        narrative.postGameStrings = new List<string> { "The border holds.", "The doctor counts the living.", "FIN" };

        var levels = new GameObject("Levels").AddComponent<LevelManager>();
        levels.unitPrefab = unitPrefab;
        // Arguments are name, enemy flag, max health, attack, movement and initiative: the Soldier
        // has 30 health, 8 attack, 3 movement and initiative 5.
        var soldier = UnitClass("Soldier", false, 30, 8, 3, 5);
        var doctor = UnitClass("Doctor", false, 20, 5, 3, 4);
        var enemy = UnitClass("Enemy", true, 16, 6, 2, 3);
        var boss = UnitClass("BossEnemy", true, 40, 10, 2, 2);
        // Each level gives its narrative lines, then its units as (class, x, y): the first starts
        // the Soldier at (0, 0), the Doctor at (0, 1) and the Enemies at (4, 2) and (5, 4).
        levels.levels = new List<BattleLevelData>
        {
            Level(new List<string> { "Smoke over the valley.", "Raiders hold the ford.", "A soldier and a doctor go to meet them.", "Clear the ford." },
                (soldier, 0, 0), (doctor, 0, 1), (enemy, 4, 2), (enemy, 5, 4)),
            Level(new List<string> { "Their leader waits at the old mill.", "He will not flee." },
                (soldier, 0, 1), (doctor, 0, 2), (enemy, 4, 1), (boss, 5, 3)),
        };

        // The menu fade-out starts the narrative fade-in, whose end runs DisplayNarrative; a
        // narrative fade-out sets its text to alpha 0.
        mainFade.onFadeOut.AddListener(narrativeFade.FadeIn);
        narrativeFade.onFadeIn.AddListener(narrative.DisplayNarrative);
        narrativeFade.onFadeOut.AddListener(() => narrative.SetTextMeshesAlpha(0));
        // Game over runs in this order: menu fade-in, currentLevel back to 0, music fade-out.
        battle.onGameOver.AddListener(mainFade.FadeIn);
        battle.onGameOver.AddListener(levels.ResetLevelManager);
        battle.onGameOver.AddListener(music.FadeOutMusic);
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    static GameObject Panel(GameObject parent, string name)
    {
        var panel = Child(parent, name);
        panel.AddComponent<OnPointerOverUI>();
        panel.SetActive(false);
        return panel;
    }

    static TextMeshProUGUI Text(GameObject parent, string name, string text = "")
    {
        var textMesh = Child(parent, name).AddComponent<TextMeshProUGUI>();
        // Text defaults to empty, and View skips text objects with empty text.
        textMesh.text = text;
        return textMesh;
    }

    /// <summary>
    /// params lets a button take any number of listeners, added in order; with none it does nothing
    /// when pressed.
    /// </summary>
    static Button Button(GameObject parent, string name, params UnityAction[] onClick)
    {
        var button = Child(parent, name).AddComponent<Button>();
        foreach (var call in onClick)
        {
            button.onClick.AddListener(call);
        }
        return button;
    }

    static CanvasGroupFade Fade(GameObject panel, float awakeAlpha)
    {
        var fade = panel.AddComponent<CanvasGroupFade>();
        fade.awakeAlpha = awakeAlpha;
        fade.fadeInTime = 0.5f;
        fade.fadeOutTime = 0.5f;
        return fade;
    }

    static UnitClassData UnitClass(string name, bool isEnemy, int maxHealth, int attack, int movement, int initiative)
    {
        return new UnitClassData
        {
            name = name, isEnemy = isEnemy, maxHealth = maxHealth, attack = attack, movement = movement, initiative = initiative, attackRange = 1,
            idleSprite = new Sprite { name = name + " idle" }, attackSprite = new Sprite { name = name + " attack" }, movementSprite = new Sprite { name = name + " move" },
            takeDamageSFX = new[] { new AudioClip { name = name + " hurt" } }, dealDamageSFX = new[] { new AudioClip { name = name + " hit" } },
            deathSFX = new AudioClip { name = name + " death" }, moveSFX = new AudioClip { name = name + " step" }, healSFX = new AudioClip { name = name + " heal" },
        };
    }

    static BattleLevelData Level(List<string> narrative, params (UnitClassData unitClass, int x, int y)[] units)
    {
        var level = new BattleLevelData { narrativeStrings = narrative };
        foreach (var unit in units)
        {
            // Units are listed in the order given, which is the order LevelManager creates them in
            // before it calls SortUnitInitiative.
            level.levelUnitStartInfo.Add(new UnitStartInfo { unitClass = unit.unitClass, gridStartPos = new Vector2Int(unit.x, unit.y) });
        }
        return level;
    }
}
