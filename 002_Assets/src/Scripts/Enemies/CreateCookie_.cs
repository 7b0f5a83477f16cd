/*
 * Keeps a supply of cookie minions on the battlefield. Start subscribes to the game manager's unit
 * destroyed event and the grid's enemy turn end, then tops up at once. Each enemy turn end tops up
 * again as long as a SnackeAttack ability remains on the grid. Cookies are counted by their
 * CookieAbility, and OnDestroy removes both subscriptions.
 */
using System.Collections;
using System.Linq;
using TbsFramework.Cells;
using UnityEngine;

namespace TbsFramework.Units.Abilities
{
    public class CreateCookie : MonoBehaviour
    {
        public GameObject minion;
        public GameManager gameManager;
        public EncounterManager encounterManager;
        public int minNumOfCookies = 4;
        public int maxNumOfCookies = 6;
        // Start is called before the first frame update
        protected void Start()
        {
            encounterManager = ReferenceManager.instance.encounterManager;
            gameManager = ReferenceManager.instance.gameManager;
            
            gameManager.OnUnitDestroyed += GameManagerOnOnUnitDestroyed;
            gameManager.cellGridManager.EnemyTurnEnded += CellGridManagerOnEnemyTurnEnded;
            
            AddCookies();
        }

        private void OnDestroy()
        {
            if (gameManager != null)
            {
                gameManager.OnUnitDestroyed -= GameManagerOnOnUnitDestroyed;
                if (gameManager.cellGridManager != null)
                {
                    gameManager.cellGridManager.EnemyTurnEnded -= CellGridManagerOnEnemyTurnEnded;
                }
            }
        }

        private void CellGridManagerOnEnemyTurnEnded(object sender, System.EventArgs e)
        {
            if (gameManager.cellGridManager.GetAttackAbilities().Count(s => s as SnackeAttack != null) == 0)
            {
                return;
            }
            AddCookies();

        }
        
        private void GameManagerOnOnUnitDestroyed(object sender, AttackEventArgs e)
        {
        }
        
        
        void AddCookies()
        {
            // Refills to the maximum, but only when the count is below the minimum: with a minimum
            // of 4 and a maximum of 6, 3 cookies get 3 more, while 4 cookies get none.
            int cookiesToAdd = maxNumOfCookies - gameManager.cellGridManager.GetAttackAbilities().Count(s => s as CookieAbility != null);

            if (gameManager.cellGridManager.GetAttackAbilities().Count(s => s as CookieAbility != null) < minNumOfCookies)
            {
                int cookieCount = gameManager.cellGridManager.GetAttackAbilities().Count(s => s as CookieAbility != null);
                StartCoroutine(spawnCookiesSeq(cookiesToAdd, cookieCount));
            }
        }

        IEnumerator spawnCookiesSeq(int cookiesToAdd, int cookieCount)
        {
            // Each cookie goes on a random empty cell from the battle random generator, is
            // parented under the unit root and added to the grid. The loop stops early when no
            // empty cell is left or the count reaches the maximum, and yields a frame between
            // spawns.
            for (int i = 0; i < cookiesToAdd; i++)
            {
                // The empty cell list is fetched on each pass, so cells filled by the previous
                // spawn are excluded.
                var cells = gameManager.cellGridManager.getEmptyCells();

                if (cells.Count == 0)
                {
                    break;
                }
                
                Cell cookieCell = cells[RandomManager.instance.battleRandom.Next(0, cells.Count)];
                GameObject cookie = Instantiate(minion, cookieCell.transform.position, Quaternion.identity);
                cookie.GetComponent<Unit>().Cell = cookieCell;
                cookie.transform.parent = gameManager.cellGridManager.unitRoot.transform;
                cookieCell.IsTaken = true;
                cells.Remove(cookieCell);
                gameManager.cellGridManager.AddUnit(cookie.GetComponent<Transform>(), cookieCell, null);
                SoundEffectManager.instance.enemyInstantSpawn();
                if(++cookieCount >= maxNumOfCookies)
                {
                    break;
                }
                yield return null;
            }        
        }
    }
}
