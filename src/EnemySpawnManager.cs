/*
 * Drives enemy spawning for one level. On enable, the manager builds a fresh LevelManager, creates
 * pools for the four enemy types, collects spawn points from the children of three parent objects
 * and sets LMC.g_enemyUnitsRemaining. Outside the tutorial it then starts spawnRoutine; in the
 * tutorial it waits for onTutorialSpawning or tutorialSpawn to be called. The spawn loops run
 * until g_enemyUnitsRemaining reaches zero, which this class never lowers itself, then wait
 * levelCompleteOrBossShowDelay and raise OnLevelCompleted. Every spawned enemy is kept in
 * enemyList so recycleAllEnemies can return it to its pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class EnemySpawnManager : MonoBehaviour
{
    /// <summary>
    /// Event called after enemies are spawned & level has ended.
    /// </summary>
    public static event Action OnLevelCompleted;

    /// <summary>
    /// Delay between stage completion & successfull ending i.e. end of level time. 
    /// </summary>
    public float levelCompleteOrBossShowDelay;

    /// <summary>
    /// Half-width of the square used by getSpawnPosition and getCopterSpawnPosition, and also the
    /// last argument given to onCopterSpawn.
    /// </summary>
    const float COMMON_SPAWN_POINT = 50;

    #region Declarations
    public Transform[] tutorialPoints;

    public GameObject SpawnPointParent;

    public GameObject TankSpawnPointParent;

    public GameObject CopterSpawnPointParent;

    public EnemySoldierScript simpleSoldierPrefab;

    public EnemyCommandoScript commandoPrefab;

    public EnemyTankScript tankPrefab;

    public EnemyCopterScript helicopterPrefab;

    public GameObject LevelCompleteFailPrefab;

    float mBulletsTimerFistStart;

    int mTanksDestroyed;

    const int TUTORIAL_ENEMIES = 7;

    int mCoptersDestroyed;

    int mSoldiersDestroyed;

    float mStartSpawnDelay = 3;

    float mGrenadeNextActiveTime = 0.05f;

    int mTotalKillBonus;

    int mEnemyCountTutorial;

    float mPlayerHealth;

    /// <summary>
    /// Wait between spawn-loop passes; it starts at 1 second and is re-rolled after each spawn, so
    /// paused passes reuse the last value.
    /// </summary>
    float spawnTimer = 1;
    LevelManager levelManagerScript;

    List<GameObject> spawnPointList;

    List<GameObject> tankSpawnPointList;

    List<GameObject> copterSpawnPointList;

    List<EnemyScript> enemyList;

    #endregion

    // Sets up the current level each time the manager becomes active, so a manager used again
    // after LevelSwitchHandler wraps round spawns its level too.
    void OnEnable()
    {
        // Physics.gravity is global and outlives scenes, so it is reset to standard downward
        // gravity before any enemies are created.
        Physics.gravity = new Vector3(0, -9.8f, 0f);


        levelManagerScript = new LevelManager();
        enemyList = new List<EnemyScript>();
        // Each pool starts at half that enemy type's level count, truncated: 9 soldiers give an
        // initial pool of 4, and a count of 1 gives 0.
        ObjectPool.CreatePool<EnemySoldierScript>(simpleSoldierPrefab, (int)(levelManagerScript.getEnemySoldierCount() / 2f));
        ObjectPool.CreatePool<EnemyCommandoScript>(commandoPrefab, (int)(levelManagerScript.getEnemyCommandoCount() / 2f));
        ObjectPool.CreatePool<EnemyTankScript>(tankPrefab, (int)(levelManagerScript.getEnemyTankCount() / 2f));
        ObjectPool.CreatePool<EnemyCopterScript>(helicopterPrefab, (int)(levelManagerScript.getEnemyCopterCount() / 2f));
      
        // Has to run before any spawn, because the spawn-point helpers index the lists it fills.
        saveSpawnPoints();

        // On the tutorial path the budget is fixed and no coroutine starts here; spawning waits
        // for onTutorialSpawning or tutorialSpawn.
        if (PreferenceManager.getGameTutorialShown() == false)
        {
            LMC.g_enemyUnitsRemaining = TUTORIAL_ENEMIES;
        }
        else
        {
            LMC.g_enemyUnitsRemaining = levelManagerScript.getCurrentLevelTotalEnemies();
            StartCoroutine("spawnRoutine");
        }
    }

    public void onTutorialSpawning()
    {
        StartCoroutine("tutorialSpawnRoutine");
    }

    int tutorialEnemyCounter=0;
    /// <summary>
    /// The counter rises on every unpaused pass, but only the first TUTORIAL_ENEMIES passes spawn a
    /// soldier; later passes just wait out the last spawnTimer until g_enemyUnitsRemaining drops to
    /// zero. Paused passes neither spawn nor count.
    /// </summary>
    IEnumerator tutorialSpawnRoutine()
    {
        yield return new WaitForSeconds(mStartSpawnDelay);
       
        while (LMC.g_enemyUnitsRemaining > 0)
        {
            if (Methods.isPaused() == false)
            {
                if (tutorialEnemyCounter < TUTORIAL_ENEMIES)
                {
                    spawnEnemy(LMC.SOLDIER);
                  // The random value is divided by 100, so the interval constants are read as
                  // hundredths of a second: a roll of 250 waits 2.5 seconds.
                  spawnTimer =  Methods.getRandomNumber(LMC.ENEMY_INTERVAL_MIN, LMC.ENEMY_INTERVAL_MAX)/100f;
                }
                tutorialEnemyCounter++;
            }
            yield return new WaitForSeconds(spawnTimer);
        }

        yield return new WaitForSeconds(levelCompleteOrBossShowDelay);
        if (OnLevelCompleted != null)
        {
            OnLevelCompleted();
           
        }
        
    }

    /// <summary>
    /// pPos indexes tutorialPoints and pUnitId is an LMC enemy type. Soldiers use the position,
    /// arrow and invulnerability flags, commandos use only the position, and tanks and copters
    /// ignore all three.
    /// </summary>
    public void tutorialSpawn(float pDelay,int pUnitId,int pPos,bool pShowArrow,bool isInvul)
    {
        StartCoroutine(tutorialDelaySpawn(pDelay,pUnitId,pPos,pShowArrow,isInvul));
    }

    IEnumerator tutorialDelaySpawn( float pDelay, int pUnitId, int pPos, bool pShowArrow, bool isInvul)
    {
        yield return new WaitForSeconds(pDelay);
        spawnEnemy(pUnitId, tutorialPoints[pPos].position, pShowArrow,isInvul);
    }

    /// <summary>
    /// Raises OnLevelCompleted at once, without the delay and the remaining-units loop that the
    /// spawn routines go through.
    /// </summary>
    public void callLevelComplete()
    {
        if (OnLevelCompleted != null)
        {
            OnLevelCompleted();

        }
    }


    /// <summary>
    /// Waits mStartSpawnDelay, 3 seconds, then spawns one enemy per unpaused pass, and LevelManager
    /// picks the type each time.
    /// </summary>
    IEnumerator spawnRoutine()
    {
        yield return new WaitForSeconds(mStartSpawnDelay);
       
        while (LMC.g_enemyUnitsRemaining > 0)
        {
            if (Methods.isPaused() == false)
            {
                spawnEnemy(levelManagerScript.generateEnemySpawnId());
                spawnTimer = Methods.getRandomNumber(LMC.ENEMY_INTERVAL_MIN, LMC.ENEMY_INTERVAL_MAX) / 100f;
            }
            yield return new WaitForSeconds(spawnTimer);
        }

        yield return new WaitForSeconds(levelCompleteOrBossShowDelay);
        if (OnLevelCompleted != null)
        {
            OnLevelCompleted();
           
        }
    }


    /// <summary>
    /// Refreshes Constants.totalEnemies, then stops once Constants.totalSpawn exceeds the level
    /// total. With a total of 20, a spawn still happens at totalSpawn 20 and none happens at 21.
    /// totalSpawn is not increased anywhere in this class.
    /// </summary>
    void spawnEnemy(int pEnemyType)
    {
        Constants.totalEnemies = levelManagerScript.getCurrentLevelTotalEnemies();
        if (Constants.totalSpawn > levelManagerScript.getCurrentLevelTotalEnemies())
        {
            return;
        }

        switch (pEnemyType)
        {

            case LMC.SOLDIER:
                // The soldier appears at a random soldier spawn point. The first onSpawn sets its
                // health from LevelManager, and the second passes false where the positioned
                // overload passes pShowArrow.
                EnemySoldierScript tempSoldier = ObjectPoolExtensions.Spawn<EnemySoldierScript>(simpleSoldierPrefab, getFixedSpawnPoint());
                tempSoldier.playStepSound();
                tempSoldier.onSpawn(levelManagerScript.getEnemyHealth(LMC.SOLDIER), 10);
                tempSoldier.onSpawn(false);
                
                enemyList.Add(tempSoldier);
                break;




            case LMC.ROCKET:
                EnemyCommandoScript tempCommando = ObjectPoolExtensions.Spawn<EnemyCommandoScript>(commandoPrefab, getFixedSpawnPoint());
                tempCommando.onSpawn(levelManagerScript.getEnemyHealth(LMC.ROCKET), 11);
                enemyList.Add(tempCommando);
                break;


            case LMC.TANK:
                EnemyTankScript tempTank = ObjectPoolExtensions.Spawn<EnemyTankScript>(tankPrefab, getFixedTankSpawnPoint());
                tempTank.onTankSpawn(levelManagerScript.getEnemyHealth(LMC.TANK), 20);
                enemyList.Add(tempTank);
                break;


            case LMC.COPTER:
                EnemyCopterScript tempCopter = ObjectPoolExtensions.Spawn<EnemyCopterScript>(helicopterPrefab, getFixedCopterSpawnPoint());
                tempCopter.onCopterSpawn(levelManagerScript.getEnemyHealth(LMC.COPTER), COMMON_SPAWN_POINT);
                enemyList.Add(tempCopter);
                break;
            // A squad expands into several single spawns through the random-point overload. The
            // level cap is checked again before each member, so a squad can be cut short partway.
            case LMC.SQUAD:
                int[] enemySquad = levelManagerScript.getEnemySquad();
                for (int i = 0; i < enemySquad.Length; i++)
                {
                    if (Constants.totalSpawn > levelManagerScript.getCurrentLevelTotalEnemies())
                    {
                        return;
                    }
                    this.spawnEnemy(enemySquad[i]);
                    
                }
                break;
        }
    }
   
    void spawnEnemy(int pEnemyType,Vector3 pPos,bool pShowArrow,bool isInvul)
    {
        Constants.totalEnemies = levelManagerScript.getCurrentLevelTotalEnemies();
        if (Constants.totalSpawn > levelManagerScript.getCurrentLevelTotalEnemies())
        {
            return;
        }
        
        switch (pEnemyType)
        {

            case LMC.SOLDIER:
                // Handles types the same way as the overload above, except that soldiers and
                // commandos appear at pPos and the soldier's Invulnerable flag is set before its
                // spawn calls.
                EnemySoldierScript tempSoldier = ObjectPoolExtensions.Spawn<EnemySoldierScript>(simpleSoldierPrefab, pPos);
                tempSoldier.Invulnerable = isInvul;
                tempSoldier.playStepSound();
                tempSoldier.onSpawn(levelManagerScript.getEnemyHealth(LMC.SOLDIER), 10);
                tempSoldier.onSpawn(pShowArrow);
                
                enemyList.Add(tempSoldier);
                break;




            case LMC.ROCKET:
                EnemyCommandoScript tempCommando = ObjectPoolExtensions.Spawn<EnemyCommandoScript>(commandoPrefab, pPos);
                tempCommando.onSpawn(levelManagerScript.getEnemyHealth(LMC.ROCKET), 15);
                enemyList.Add(tempCommando);
                break;


            case LMC.TANK:
                EnemyTankScript tempTank = ObjectPoolExtensions.Spawn<EnemyTankScript>(tankPrefab, getFixedTankSpawnPoint());
                tempTank.onTankSpawn(levelManagerScript.getEnemyHealth(LMC.TANK), 20);
                enemyList.Add(tempTank);
                break;


            case LMC.COPTER:
                EnemyCopterScript tempCopter = ObjectPoolExtensions.Spawn<EnemyCopterScript>(helicopterPrefab, getFixedCopterSpawnPoint());
                tempCopter.onCopterSpawn(levelManagerScript.getEnemyHealth(LMC.COPTER), COMMON_SPAWN_POINT);
                enemyList.Add(tempCopter);
                break;
            case LMC.SQUAD:
                int[] enemySquad = levelManagerScript.getEnemySquad();
                for (int i = 0; i < enemySquad.Length; i++)
                {
                    if (Constants.totalSpawn > levelManagerScript.getCurrentLevelTotalEnemies())
                    {
                        return;
                    }
                    this.spawnEnemy(enemySquad[i]);

                }
                break;
        }
    }

    /// <summary>
    /// Adds five units to the remaining count and spawns five soldiers at once at random points;
    /// each one still passes the level cap check in spawnEnemy.
    /// </summary>
    public void tutorialSpawn()
    {
        LMC.g_enemyUnitsRemaining += 5;
        for (int i = 0; i <5; i++)
        {
            spawnEnemy(LMC.SOLDIER);
        }
    }

    /// <summary>
    /// Random.Range with integers excludes the upper bound, so any child can be picked; the list
    /// needs at least one child under its parent object.
    /// </summary>
    Vector3 getFixedSpawnPoint()
    {
        return spawnPointList[UnityEngine.Random.Range(0, spawnPointList.Count)].transform.position;
    }

    Vector3 getFixedTankSpawnPoint()
    {
        return tankSpawnPointList[UnityEngine.Random.Range(0, tankSpawnPointList.Count)].transform.position;
    }

    Vector3 getFixedCopterSpawnPoint()
    {
        return copterSpawnPointList[UnityEngine.Random.Range(0, copterSpawnPointList.Count)].transform.position;
    }

    /// <summary>
    /// Picks a point on the edge of a 100 by 100 square centred on the origin, at height -1.2. An
    /// integer roll from 0 to 9 below 5 chooses a z edge, otherwise an x edge, and a second roll
    /// above 4 makes side -1. A first roll of 3 and a second of 7 give (random x in -50..50, -1.2,
    /// -50).
    /// </summary>
    Vector3 getSpawnPosition()
    {
        float pos = UnityEngine.Random.Range(0, 10);
        float side = -404;
        Vector3 posi = Vector3.zero;
        if (pos < 5)
        {
            side = UnityEngine.Random.Range(0, 10) > 4 ? -1 : 1;
            posi = new Vector3(UnityEngine.Random.Range(-COMMON_SPAWN_POINT, COMMON_SPAWN_POINT), -1.2f, COMMON_SPAWN_POINT * side);
        }
        else
        {
            side = UnityEngine.Random.Range(0, 10) > 4 ? -1 : 1;
            posi = new Vector3(COMMON_SPAWN_POINT * side, -1.2f, UnityEngine.Random.Range(-COMMON_SPAWN_POINT, COMMON_SPAWN_POINT));
        }

        return posi;

    }

    /// <summary>
    /// Chooses an edge the same way as getSpawnPosition, at height 10.
    /// </summary>
    Vector3 getCopterSpawnPosition()
    {
        float pos = UnityEngine.Random.Range(0, 10);
        float side = -404;
        Vector3 posi = Vector3.zero;
        if (pos < 5)
        {
            side = UnityEngine.Random.Range(0, 10) > 4 ? -1 : 1;
            posi = new Vector3(UnityEngine.Random.Range(-COMMON_SPAWN_POINT, COMMON_SPAWN_POINT), 10, COMMON_SPAWN_POINT * side);
        }
        else
        {
            side = UnityEngine.Random.Range(0, 10) > 4 ? -1 : 1;
            posi = new Vector3(COMMON_SPAWN_POINT * side, 10, UnityEngine.Random.Range(-COMMON_SPAWN_POINT, COMMON_SPAWN_POINT));
        }

        return posi;

    }

    /// <summary>
    /// Adds the three destroyed counts, 1.5 times the player's health truncated, and the boss's
    /// health when the level has a boss. For example, 2 copters, 3 tanks, 10 soldiers and 80 health
    /// give 15 + 120 = 135.
    /// </summary>
    int calculateStageCompletionCash()
    {
        int returnCash = mCoptersDestroyed + mTanksDestroyed + mSoldiersDestroyed + (int)(mPlayerHealth * 1.5f);
        if (levelManagerScript.getBossStatus() == true)
        {

            returnCash += (int)(levelManagerScript.getEnemyHealth(LMC.BOSS));
        }
        return returnCash;
    }


    /// <summary>
    /// Iterating a Transform yields only its direct children, so spawn points have to sit directly
    /// under each parent; their order follows the hierarchy.
    /// </summary>
    void saveSpawnPoints()
    {

        spawnPointList = new List<GameObject>();
        foreach (Transform child in SpawnPointParent.transform)
        {
            spawnPointList.Add(child.gameObject);
        }

        tankSpawnPointList = new List<GameObject>();
        foreach (Transform child in TankSpawnPointParent.transform)
        {
            tankSpawnPointList.Add(child.gameObject);
        }

        copterSpawnPointList = new List<GameObject>();
        foreach (Transform child in CopterSpawnPointParent.transform)
        {
            copterSpawnPointList.Add(child.gameObject);
        }


    }

    /// <summary>
    /// Drops the references without recycling; call recycleAllEnemies first, or active enemies are
    /// no longer tracked for recycling.
    /// </summary>
    public void refreshList()
    {
        enemyList.Clear();
    }

    public List<EnemyScript> getEnemyList()
    {
        return enemyList;
    }

    /// <summary>
    /// Inactive entries are skipped because recycled enemies stay in the list; the list itself is
    /// not cleared here.
    /// </summary>
    public void recycleAllEnemies()
    {
        for (int i = 0; i < enemyList.Count; i++)
        {
            if (enemyList[i].gameObject.activeSelf == true)
            {
                ObjectPoolExtensions.Recycle<EnemyScript>(enemyList[i]);

            }
        }
    }

    public void killSpawning()
    {

    }


    /// <summary>
    /// Returns the LevelManager built in the latest OnEnable, which replaces it each time the
    /// component is enabled.
    /// </summary>
    public LevelManager getLevelManager()
    {
        return levelManagerScript;
    }




}
