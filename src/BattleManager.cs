/*
 * Runs a turn-based battle as a state machine driven by mouse input in Update. NewTurn walks the
 * initiative-sorted units list, handing enemy units to the enemy manager and giving player units
 * an action menu. A chosen action sets the status to wait for a destination, an attack target or a
 * heal target, and Update resolves the next click against the tiles collected by the range checks.
 * Brave points give the current unit extra actions before the turn passes on. A rewind restores
 * every unit's state saved at the start of the cycle, and CheckLevelComplete either ends the
 * battle or continues with NewTurn.
 */
using Shapes;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BattleManager : MonoBehaviour
{
    public static BattleManager Instance;
    /// <summary>
    /// Start, Ongoing and Complete ignore clicks; each WaitFor state decides what the next click on
    /// a tile means.
    /// </summary>
    public enum BattleState {Start, Ongoing, WaitForChoice, WaitForDestination, WaitForAttack, WaitForHeal, Complete };
    public BattleState status { get; private set; }
    private Pathfinding pathfinding;
    private BattleGrid battleGrid;

    public List<Unit> units;
    /// <summary>
    /// currentUnitTurn indexes units; a rewind sets currentUnit to null, which changes how NewTurn
    /// advances.
    /// </summary>
    public Unit currentUnit;
    public int currentUnitTurn;
    /// <summary>
    /// Parallel lists: the unit at index i stands on the tile at index i, and IsHealSpaces rebuilds
    /// both. enemyTiles and enemies work the same way through IsAttackSpaces.
    /// </summary>
    private List<GridTile> allyTiles;
    private List<Unit> allies;
    [SerializeField] private List<GridTile> enemyTiles;
    [SerializeField] private List<Unit> enemies;
    public EnemyManager enemyManager;

    public Polyline polyline;
    public Rectangle rectangle;
    public GameObject bravePanel;
    public GameObject braveText;
    public GameObject braveResourceText;
    public ActionsMenu actionsPanel;
    /// <summary>
    /// canUndo decides whether a cancel returns to the action menu (true) or ends the turn; canMove
    /// and canBrave enable those menu buttons.
    /// </summary>
    public bool canUndo;
    public bool canMove;
    public bool canBrave;
    public InitiativeManager initiative;
    /// <summary>
    /// Last occupied tile hovered during a choice, so a unit's range appears only after the same
    /// tile is hovered on two frames in a row.
    /// </summary>
    private GridTile prevHoverTile;

    public Image hpBar;
    public Slider hpAmount;
    public TextMeshProUGUI playerName;
    public EnemyMenu enemyMenu;


    /// <summary>
    /// A second copy destroys itself and returns so the first stays the instance; the kept one
    /// persists across scene loads.
    /// </summary>
    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Fetched in Start, after every scene object's Awake has set its singleton.
    /// </summary>
    void Start()
    {
        pathfinding = Pathfinding.Instance;
        battleGrid = BattleGrid.Instance;
    }

    void Update()
    {
        // Left click: a ray from the camera must hit a GridTile, and the current status then
        // decides what the click does.
        if (Input.GetMouseButtonDown(0) == true)
        {
            //casting a ray onto the grid from the mouse
            RaycastHit hitObj;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitObj, Mathf.Infinity) && hitObj.transform.gameObject.GetComponent<GridTile>())
            {
                GridTile hitTile = hitObj.transform.gameObject.GetComponent<GridTile>();

                switch (status)
                {
                    case BattleState.Start:
                        break;
                    case BattleState.Ongoing:
                        break;
                    case BattleState.WaitForChoice:
                        break;
                    case BattleState.WaitForDestination:
                        // Range is recomputed from the unit's tile; a click inside it commits the
                        // move, and any other tile cancels.
                        if (pathfinding.GetMovementRange(currentUnit.currentTile, currentUnit.movementStat).Contains(hitTile)){
                            polyline.SetPoints(new List<Vector3>(), null); //starting the line, we empty the array because we want to make a new path every time
                            rectangle.enabled = false;
                            RemoveMovementRangeListeners();
                            ClickTile(hitObj.transform.gameObject.GetComponent<GridTile>());
                            // After a move, a later cancel ends the turn instead of reopening the
                            // menu.
                            canUndo = false;
                        }
                        else
                        {
                            //game resets so user can choose a new path/target
                            CancelAction();
                        }
                        break;
                    case BattleState.WaitForAttack:
                        if (enemyTiles.Contains(hitTile))
                        {
                            DoAttack(hitTile);
                        }
                        else
                        {
                            // Unlike a missed heal click, a missed attack click leaves canUndo as
                            // it is, so after a move it ends the turn.
                            CancelAction();
                        }
                        break;
                    case BattleState.WaitForHeal:
                        if (allyTiles.Contains(hitTile))
                        {
                            DoHeal(hitTile);
                        }
                        else
                        {
                            canUndo = true;
                            CancelAction();
                        }
                        break;
                    case BattleState.Complete:
                        break;
                    default:
                        break;
                }
            }

        }
        else if (Input.GetMouseButtonDown(1))
        {
            // Right click backs out: a move cancel follows canUndo, heal and attack cancels always
            // return to the menu, and during a choice it removes one brave point.
            if(status == BattleState.WaitForDestination)
            {
                CancelAction();
            }
            else if(status == BattleState.WaitForHeal || status == BattleState.WaitForAttack)
            {
                canUndo = true;
                CancelAction();
            }
            else if(status == BattleState.WaitForChoice)
            {
                AddBrave(false);
                // With no brave left, the action panel is shown through the same call
                // MakeActionPanel makes.
                if (currentUnit.braveNum == 0)
                {
                    MenuManager.Instance.ShowPanel(MenuManager.Instance.actionPanel, false);
                }
            }

        }
        else if (status == BattleState.WaitForChoice)
        {
            // With no click while choosing, hovering an occupied tile previews that unit's
            // movement range and info panel; a miss or the pointer over UI resets the grid.
            RaycastHit hitObj;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitObj, Mathf.Infinity) && !MenuManager.Instance.IsMouseOverUI())
            {
                if(hitObj.transform.gameObject.GetComponent<GridTile>())
                {
                    var hitTile = hitObj.transform.gameObject.GetComponent<GridTile>();
                    // Unoccupied tiles change nothing here, so the last preview stays until an
                    // occupied tile or a miss resets it.
                    if (hitTile.isOccupied)
                    {
                        var ignore = false;
                        foreach (var u in units)
                        {
                            // The preview needs the same tile on two consecutive frames; on the
                            // first frame it only resets colours and records prevHoverTile.
                            if (u.currentTile == hitTile && prevHoverTile == hitTile)
                            {
                                ignore = true;
                                ShowMovementRange(Pathfinding.Instance.GetMovementRange(hitTile, u.movementStat), hitTile);
                                MenuManager.Instance.ShowEnemyPanel(u, false);
                                break;
                            }
                        }
                        if (!ignore)
                        {
                            ResetGridTileColorAndValues();
                        }
                        prevHoverTile = hitTile;
                    }
                }
            }
            else
            {
                ResetGridTileColorAndValues();
            }
        }
        else if (status == BattleState.WaitForDestination && !MenuManager.Instance.isHidden)
        {
            // While a destination is being picked, the current unit's panel stays shown unless the
            // menu is hidden.
            MenuManager.Instance.ShowEnemyPanel(currentUnit);
        }
    }

    /// <summary>
    /// Clears tile colours and pathfinding values across the whole grid, and re-shows the current
    /// unit's panel when the menu is visible.
    /// </summary>
    public void ResetGridTileColorAndValues()
    {
        foreach (var gridTile in battleGrid.grid)
        {
            gridTile.SetColor(Color.white);
            gridTile.ResetPathfindValues();
            if (!MenuManager.Instance.isHidden)
            {
                MenuManager.Instance.ShowEnemyPanel(currentUnit);
            }
        }
    }

    /// <summary>
    /// Restores every unit's saved state only when a brave resource remains, and spends one. Either
    /// way it clears the current unit's brave points and sets currentUnit to null. If the unit at
    /// currentUnitTurn is alive, NewTurn then wraps to index 0 and saves the state again.
    /// </summary>
    public void LoadRewindState()
    {
        //i only want to use the rewind card if the player has rewind to use, wasting it otherwise is too mean imo.
        if (PlayerManger.Instance.braveResource > 0)
        {
            foreach (var unit in units)
            {
                unit.LoadUnitState();
            }
            PlayerManger.Instance.braveResource--;
        }
        currentUnit.braveNum = 0;
        currentUnit.sprite.color = Color.white;
        currentUnit = null;
        NewTurn();
    }

    /// <summary>
    /// Called by NewTurn on each wrap-around: it snapshots all units at the start of the cycle and
    /// counts the cycle.
    /// </summary>
    public void SaveRewindState()
    {
        foreach (var unit in units)
        {
            unit.SaveUnitState();
        }
        PlayerManger.Instance.totalCycles++;
    }

    #region Turn Logic
    /// <summary>
    /// Highest initiativeValue comes first, and OrderByDescending keeps the earlier order for ties;
    /// the icons are rebuilt to match.
    /// </summary>
    public void SortUnitInitiative()
    {
        units = units.OrderByDescending(x => x.GetComponent<Unit>().initiativeValue).ToList();
        initiative.CreateIcons();
    }

    /// <summary>
    /// Wipes colours, pathfinding values, the arrow and the tile hover listeners. It then returns
    /// to the action menu if canUndo is set, or passes the turn otherwise.
    /// </summary>
    public void CancelAction()
    {
        Debug.Log("nope");
        foreach (var gridTile in battleGrid.grid)
        {
            gridTile.SetColor(Color.white);
            gridTile.ResetPathfindValues();
        }
        polyline.SetPoints(new List<Vector3>(), null); //starting the line, we empty the array because we want to make a new path every time
        rectangle.enabled = false;
        RemoveMovementRangeListeners();
        if (canUndo)
        {
            status = BattleState.WaitForChoice;
            MakeActionPanel();
        }
        else
        {
            NewTurn();
        }
    }

    /// <summary>
    /// IsHealSpaces returns true when no ally is in range, and then the turn passes. Otherwise
    /// allies are highlighted green and the next click picks one.
    /// </summary>
    public void CheckForHeal()
    {
        if (IsHealSpaces(true))
        {
            NewTurn();
        }
        else
        {
            status = BattleState.WaitForHeal;
        }
    }

    /// <summary>
    /// Rebuilds allyTiles and allies from every tile within attackRange that holds a unit on the
    /// same side. The range includes the unit's own tile, so the unit itself is listed whenever its
    /// tile is occupied. Returns true when none are found.
    /// </summary>
    public bool IsHealSpaces(bool setColor = false)
    {
        allyTiles = new List<GridTile>();
        allies = new List<Unit>();

        var range = battleGrid.GetTilesInRange(currentUnit.currentTile, currentUnit.attackRange);

        foreach (var tile in battleGrid.grid)
        {
            tile.ResetPathfindValues();
        }

        foreach (GridTile t in range)
        {
            if (t.isOccupied)
            {
                foreach (var obj in units)
                {
                    if (obj.currentTile == t && currentUnit.isEnemy == obj.isEnemy)
                    {
                        allyTiles.Add(t);
                        allies.Add(obj);
                        if (setColor)
                        {
                            t.SetColor(Color.green);
                        }
                    }
                }
            }
        }
        if (allyTiles == null || allyTiles.Count == 0)
        {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Same pattern as CheckForHeal: with no enemy in range the turn passes; otherwise the red
    /// tiles await a click.
    /// </summary>
    public void CheckForAttack()
    {
        if(IsAttackSpaces(true))
        {
            NewTurn();
        }
        else
        {
            status = BattleManager.BattleState.WaitForAttack;
        }
    }

    /// <summary>
    /// Mirror of IsHealSpaces for units on the other side, marked red. It returns true when no
    /// enemy is in range, which MakeActionPanel uses to disable the attack button.
    /// </summary>
    public bool IsAttackSpaces(bool setColor = false)
    {
        enemyTiles = new List<GridTile>();
        enemies = new List<Unit>();

        var range = battleGrid.GetTilesInRange(currentUnit.currentTile, currentUnit.attackRange);

        foreach (var tile in battleGrid.grid)
        {
            tile.ResetPathfindValues();
        }

        foreach (GridTile t in range)
        {
            if (t.isOccupied)
            {
                foreach (var obj in units)
                {
                    if (obj.currentTile == t && currentUnit.isEnemy != obj.isEnemy)
                    {
                        enemyTiles.Add(t);
                        enemies.Add(obj);
                        if(setColor)
                        {
                            t.SetColor(Color.red);
                        }
                    }
                }
            }
        }
        if (enemyTiles == null || enemyTiles.Count == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Faces the attacker right (1) when the target lies at a greater world x, otherwise left. The
    /// target is looked up through the parallel enemyTiles and enemies lists, so the tile must come
    /// from the latest IsAttackSpaces call.
    /// </summary>
    public void DoAttack(GridTile hitTile)
    {
        currentUnit.SetSpriteAttack();
        if (currentUnit.currentTile.transform.position.x < hitTile.transform.position.x)
        {
            currentUnit.SetSpriteFacing(1);
        }
        else
        {
            currentUnit.SetSpriteFacing(-1);
        }
        enemies[enemyTiles.IndexOf(hitTile)].TakeDamage(currentUnit.attack);
        // Random.Range with ints excludes the upper bound, so any clip in dealDamageSFX can play,
        // and the array must not be empty.
        currentUnit.audioSource.PlayOneShot(currentUnit.unitClassData.dealDamageSFX[Random.Range(0, currentUnit.unitClassData.dealDamageSFX.Length)]);
        Debug.Log("Take " + currentUnit.attack + " damage. Currently, " + enemies[enemyTiles.IndexOf(hitTile)].currentHealth + " / " + enemies[enemyTiles.IndexOf(hitTile)].maxHealth + " HP");
        foreach (var tile in BattleGrid.Instance.grid)
        {
            tile.SetColor(Color.white);
            tile.ResetPathfindValues();
        }
        currentUnit.sprite.color = Color.white;
    }

    public void DoHeal(GridTile hitTile)
    {
        currentUnit.SetSpriteAttack();
        // Heals twice the healer's attack: an attack of 3 restores 6.
        allies[allyTiles.IndexOf(hitTile)].HealDamage(currentUnit.attack * 2);
        Debug.Log("Heal " + currentUnit.attack + " damage. Currently, " + allies[allyTiles.IndexOf(hitTile)].currentHealth + " / " + allies[allyTiles.IndexOf(hitTile)].maxHealth + " HP");
        foreach (var tile in BattleGrid.Instance.grid)
        {
            tile.SetColor(Color.white);
            tile.ResetPathfindValues();
        }
        currentUnit.sprite.color = Color.white;
    }

    public void UpdateCurrentUnitInfoUI()
    {
        // The float cast avoids integer division: 4 of 10 HP gives 0.4, a yellow bar. Below 0.3 is
        // red, and 0.5 and up is green.
        float percent = (float)currentUnit.currentHealth / currentUnit.maxHealth;
        hpAmount.value = percent;
        if (percent < 0.3f)
        {
            hpBar.color = Color.red;
        }
        else if(percent < 0.5f)
        {
            hpBar.color = Color.yellow;
        }
        else
        {
            hpBar.color = Color.green;
        }
        playerName.text = currentUnit.unitClassData.name;
    }

    public void NewTurn()
    {
       // A unit with brave points left acts again: one point is spent, moving is re-enabled, the
       // menu is rebuilt, and the turn index does not advance.
       if (currentUnit != null && currentUnit.braveNum > 0)
        {
            canBrave = false;
            canMove = true;
            currentUnit.braveNum--;
            MakeActionPanel();
            braveText.GetComponent<TextMeshProUGUI>().text = currentUnit.braveNum + "";
            initiative.UpdateInitiativeOrder(currentUnitTurn);
            return;
        }
        // Steps to the next index while one exists; after a rewind (currentUnit null) it steps
        // only past a dead unit. Otherwise it wraps to 0 and saves the rewind state: with 3 units,
        // index 2 wraps to 0.
        if((currentUnitTurn + 1 < units.Count && currentUnit != null) || (currentUnit == null && !units[currentUnitTurn].IsAlive))
        {
            currentUnitTurn++;
        }
        else
        {
            currentUnitTurn = 0; // and reset the cycle to 0
            SaveRewindState();
        }
        initiative.UpdateInitiativeOrder(currentUnitTurn);
        PlayerManger.Instance.cyclesNumber.text = PlayerManger.Instance.totalCycles + "";
        // A dead unit is skipped by recursing; currentUnit still holds the previous unit, so the
        // index keeps moving.
        if (units[currentUnitTurn].IsAlive)
        {
            //Reset all statues for controlled by player units
            canUndo = true;
            currentUnit = units[currentUnitTurn];
            currentUnit.sprite.color = Color.yellow;
            
            // Enemy units are handed to the enemy manager with status Ongoing, so clicks are
            // ignored; player units get the choice menu.
            if(currentUnit.isEnemy)
            {
                enemyManager.StartTurn(currentUnit);
                status = BattleState.Ongoing;
                MenuManager.Instance.ShowEnemyPanel(currentUnit, false);
                MenuManager.Instance.enemyPanel.GetComponent<EnemyMenu>().MakeEnemyMenu(currentUnit);
            }
            else
            {
                MenuManager.Instance.ShowEnemyPanel(currentUnit);
                UpdateCurrentUnitInfoUI();
                braveText.GetComponent<TextMeshProUGUI>().text = currentUnit.braveNum + "";
                canBrave = true;
                canMove = true;
                status = BattleState.WaitForChoice;
                MakeActionPanel();
                // The remaining brave shown is the pool minus what this unit already holds.
                braveResourceText.gameObject.GetComponent<TextMeshProUGUI>().text = (PlayerManger.Instance.braveResource -currentUnit.braveNum).ToString();
            }
        }
        else
        {
            NewTurn();
        }

    }
    #endregion
    #region Choice Making
    /// <summary>
    /// Sets each button from the turn flags. The attack check also rebuilds enemyTiles and resets
    /// pathfinding values, and only the class named Doctor gets the skills button.
    /// </summary>
    public void MakeActionPanel()
    {
        MenuManager.Instance.ShowPanel(MenuManager.Instance.actionPanel, false);
        if (canMove)
        {
            actionsPanel.moveButton.interactable = true;
        }
        else
        {
            actionsPanel.moveButton.interactable = false;
        }
        if(IsAttackSpaces())
        {
            actionsPanel.attackButton.interactable = false;
        }
        else
        {
            actionsPanel.attackButton.interactable = true;
        }
        if(currentUnit.unitClassData.name == "Doctor")
        {
            actionsPanel.skillsButton.interactable = true;
        }
        else
        {
            actionsPanel.skillsButton.interactable = false;
        }
        if (!canBrave)
        {
            actionsPanel.braveButton.interactable = false;
        }
        else
        {
            actionsPanel.braveButton.interactable = true;
        }
    }

    public void HideActionPanel()
    {
        MenuManager.Instance.ShowPanel(MenuManager.Instance.actionPanel, true);
    }
    public void ShowBravePanel()
    {
        MenuManager.Instance.ShowPanel(MenuManager.Instance.bravePanel);
    }
    public void StartBrave()
    {
        braveText.GetComponent<TextMeshProUGUI>().text = currentUnit.braveNum + "";
    }

    /// <summary>
    /// Adding stops at the player's brave pool, removing is unchecked, and the result is clamped to
    /// 0–3. With a pool of 5, a fourth add gives 4, which clamps to 3; removing at 0 gives -1,
    /// which clamps to 0.
    /// </summary>
    public void AddBrave(bool add)
    {
        if (add)
        {
            if(currentUnit.braveNum < PlayerManger.Instance.braveResource)
            {
                currentUnit.braveNum++;
            }
        }
        else
        {
            currentUnit.braveNum--;
        }
        currentUnit.braveNum = Mathf.Clamp(currentUnit.braveNum, 0, 3);
        braveText.GetComponent<TextMeshProUGUI>().text = currentUnit.braveNum + "";
        braveResourceText.gameObject.GetComponent<TextMeshProUGUI>().text = (PlayerManger.Instance.braveResource - currentUnit.braveNum).ToString();
    }

    /// <summary>
    /// Clearing canBrave before the panel is rebuilt locks the brave button for the rest of this
    /// turn.
    /// </summary>
    public void ConfirmBrave()
    {
        canBrave = false;
        MakeActionPanel();
        PlayerManger.Instance.UseBraveResource();
    }

    #region Move unit
    /// <summary>
    /// true shows reachable tiles in blue with arrow listeners and waits for a destination. false
    /// waits instead, keeps the unit yellow while brave points remain, and ends the action.
    /// </summary>
    public void ChooseMove(bool isMove)
    {
        if (isMove)
        {
            var range = pathfinding.GetMovementRange(currentUnit.currentTile, currentUnit.movementStat);
            foreach (var tile in battleGrid.grid)
            {
                tile.SetColor(Color.white);
                tile.ResetPathfindValues();
            }
            ShowMovementRange(range);
            AddMovementRangeListeners(range);
            status = BattleState.WaitForDestination;
            MakeActionPanel();
        }
        else
        {
            if(currentUnit.braveNum > 0)
            {
                currentUnit.sprite.color = Color.yellow;
            }
            else
            {
                currentUnit.sprite.color = Color.white;
            }
            NewTurn();
        }
    }
    #endregion

    /// <summary>
    /// With no tiles it clears the grid. Otherwise the tiles turn blue, and then the given start
    /// tile, or the current unit's tile, turns yellow so it is not left blue.
    /// </summary>
    private void ShowMovementRange(List<GridTile> tiles = null, GridTile startTile = null)//startpoint and all the blue tiles you can walk to.
    {
        if (tiles == null)
        {
            foreach (var tile in battleGrid.grid)
            {
                tile.SetColor(Color.white);
                tile.ResetPathfindValues();
            }
        }
        else
        {
            foreach (GridTile tile in tiles)
            {
                tile.SetColor(Color.blue);
            }
            if (startTile)
            {
                startTile.SetColor(Color.yellow);
            }
            else
            {
                currentUnit.currentTile.SetColor(Color.yellow);
            }
        }
    }

    public void DrawArrowTo(GridTile targetTile) //runs only on activation of the mouseover event of the blue tiles and makes an arrow path from immidiate neighbour of start to target and places an arrow at the end.
    {
        if(status == BattleState.WaitForDestination)
        {
            AStarPath path = pathfinding.FindPath(currentUnit.currentTile, targetTile);
            polyline.SetPoints(new List<Vector3>(), null); //starting the line, we empty the array because we want to make a new path every time
            polyline.AddPoint(currentUnit.currentTile.transform.position + new Vector3(0, 0.1f, 0));    //Adding the 0.1f just a small offset up so the arrow would be on top of the tiles and not get shadowed.
            foreach (Vector3 i in path.waypoints)//loop for connect unit tile to the 1.neighbour tile's center to n. neighbour
            {
                polyline.AddPoint(i + new Vector3(0, 0.1f, 0));
            }
            rectangle.enabled = true;
            rectangle.transform.position = path.waypoints[path.waypoints.Count - 1]; //we assign the arrow just to the very end of the arrow at the mouse target.
        }
    }

    /// <summary>
    /// Each tile's onMouseOver event passes the hovered tile to DrawArrowTo.
    /// </summary>
    private void AddMovementRangeListeners(List<GridTile> tiles)
    {
        foreach (var t in tiles)
        {
            t.onMouseOver.AddListener(DrawArrowTo);
        }
    }

    /// <summary>
    /// Clears every listener on every tile, not only those added for the move range.
    /// </summary>
    private void RemoveMovementRangeListeners()
    {
        foreach (var t in battleGrid.grid)
        {
            t.onMouseOver.RemoveAllListeners();
        }
    }

    /// <summary>
    /// Moves the unit, drops the range display and blocks a second move this turn; status Ongoing
    /// ignores clicks in the meantime.
    /// </summary>
    public void ClickTile(GridTile tile)
    {
        currentUnit.MoveUnit(tile);
        status = BattleState.Ongoing;
        ShowMovementRange();
        canMove = false;
    }
    #endregion

    /// <summary>
    /// Defeat is checked before victory, so if both sides are wiped out the game-over event fires;
    /// while both have units alive, play continues with NewTurn.
    /// </summary>
    public void CheckLevelComplete()
    {
        int enemiesAlive = 0; int alliesAlive = 0;
        foreach (var unit in units)
        {
            if (unit.isEnemy && unit.IsAlive)
            {
                enemiesAlive++;
            }
            if (!unit.isEnemy && unit.IsAlive)
            {
                alliesAlive++;
            }
        }
        if (alliesAlive == 0)
        {
            status = BattleState.Complete;
            MusicManager.Instance.FadeOutMusic();
            onGameOver.Invoke();
        }
        else if (enemiesAlive == 0)
        {
            status = BattleState.Complete;
            onLevelComplete.Invoke();
            MusicManager.Instance.FadeOutMusic();
        }
        else
        {

            NewTurn();
        }

    }

    /// <summary>
    /// Raised by CheckLevelComplete when the battle ends in defeat or victory.
    /// </summary>
    public UnityEvent onGameOver = new UnityEvent();
    public UnityEvent onLevelComplete = new UnityEvent();
}
