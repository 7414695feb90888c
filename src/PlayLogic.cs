/*
 * Interprets each player input for one play step. DiscernInput turns an input index into direction
 * 0 or 1 from the character's facing. The other checks read row 1 of the block, sub block, enemy,
 * coin, gem and time item grids, at column 7 for direction 1 and column 9 for direction 0.
 * DiscernTurning and DiscernSpeedInput depend on what the previous call stored. The blocks' move
 * count decides reset points and one-time dialogues, and the State setter reports pause and resume
 * to the grade.
 */
using UnityEngine;

public class PlayLogic : MonoBehaviour
{
    public GameMaster gm;
    public PlayBlock block;
    public PlaySubBlock subBlock;
    public PlayEnemy enemy;
    public PlayCoin coin;
    public PlayGem gem;
    public PlayTimeItem timeItem;
    public PlayCharacter character;
    public DataController data;
    public PlayGrade grade;
    private GameState gameState;
    /// <summary>
    /// Direction of the last correct move; DiscernTurning compares with it and changes it only when
    /// told the move was correct.
    /// </summary>
    private int latestDir = 1;
    public int latestInputDir = 2;
    private float lastCorrectInputTime;
    /// <summary>
    /// Each of these flags only holds the latest result of its Discern method, which overwrites it
    /// on every call.
    /// </summary>
    private int direction;
    private bool turn;
    private bool confrontEnemy;
    private bool killEnemy;
    private bool confrontCoin;
    private bool confrontGem;
    private bool confrontTimeItem;
    private bool speedInput;

    public void Initialize()
    {
        latestDir = 1;
        latestInputDir = 2;
        lastCorrectInputTime = 0;
        // Set on the field rather than through State, so resetting never calls
        // grade.PausedTimeCalc.
        gameState = GameState.Ready;
    }

    public enum GameState
    {
        Ready,
        Start,
        Pause,
        End,
    }

    public GameState State
    {
        get { return gameState; }
        set
        {
            // Only Start to Pause (true) and Pause to Start (false) reach grade.PausedTimeCalc;
            // every other change, such as Pause to End, just stores the value.
            if(gameState == GameState.Start && value == GameState.Pause) grade.PausedTimeCalc(true);
            else if(gameState == GameState.Pause && value == GameState.Start) grade.PausedTimeCalc(false);
            gameState = value;
        }
    }

    public int DiscernInput(int inputIndex, bool manual)
    {
        direction = 0;
        // Facing left, an index that differs from the last manual one gives 1 and a repeat gives
        // 0; facing right reverses this, and any other state returns 0. Example: facing left with
        // latestInputDir 0, index 1 gives 1.
        if(character.State == PlayCharacter.CharacterState.LookingLeft)
        {
            if(inputIndex != latestInputDir) direction = 1;
            else direction = 0;
        }
        else if(character.State == PlayCharacter.CharacterState.LookingRight)
        {
            if(inputIndex != latestInputDir) direction = 0;
            else direction = 1;
        }
        
        // Non-manual calls only compute a direction and leave the stored index as it was.
        if(manual) latestInputDir = inputIndex;
        return direction;
    }

    public bool DiscernCorrection(int direction)
    {
        // Correct when the next cell in row 1 holds a main block or a sub block: column 7 for
        // direction 1, column 9 for any other value.
        if(direction == 1)
        {
            if(block.BlockExist[1,7] || subBlock.SubBlockExist[1,7]) return true;
            return false;
        }
        else
        {
            if(block.BlockExist[1,9] || subBlock.SubBlockExist[1,9]) return true;
            return false;
        }
    }

    public bool DiscernTurning(int direction, bool correction)
    {
        // Example: latestDir 1, direction 0 and correction false returns true and keeps latestDir
        // at 1, so the next input is still compared with the last correct direction.
        if(direction != latestDir) turn = true;
        else turn = false;
        if(correction) latestDir = direction;
        return turn;
    }

    public bool DiscernConfrontEnemy(int direction)
    {
        confrontEnemy = false;
        if(direction == 1)
        {
            if(enemy.EnemyExist[1,7]) confrontEnemy = true;
            else confrontEnemy = false;
        }
        else if(direction == 0)
        {
            if(enemy.EnemyExist[1,9]) confrontEnemy = true;
            else confrontEnemy = false;
        }
        
        return confrontEnemy;
    }

    public bool DiscernKillEnemy(int direction)
    {
        killEnemy = false;
        // The current enemy is EnemyHP[PassedEnemyCount]; it dies when its HP is not above the
        // character's damage, so HP 3 against damage 3 kills and HP 4 does not.
        if(enemy.EnemyExist[1,7] && direction == 1)
        {
            if(enemy.EnemyHP[enemy.PassedEnemyCount] > character.Damage) killEnemy = false;
            else if(enemy.EnemyHP[enemy.PassedEnemyCount] <= character.Damage) killEnemy = true;
        }
        else if(enemy.EnemyExist[1,9] && direction == 0) 
        {
            if(enemy.EnemyHP[enemy.PassedEnemyCount] > character.Damage) killEnemy = false;
            else if(enemy.EnemyHP[enemy.PassedEnemyCount] <= character.Damage) killEnemy = true;
        }
        else killEnemy = false;

        return killEnemy;
    }

    public bool DiscernConfrontCoin(int direction)
    {
        confrontCoin = false;
        if(direction == 1)
        {
            if(coin.CoinExist[1,7]) confrontCoin = true;
            else confrontCoin = false;
        }
        else if(direction == 0)
        {
            if(coin.CoinExist[1,9]) confrontCoin = true;
            else confrontCoin = false;
        }

        return confrontCoin;
    }

    public bool DiscernConfrontGem(int direction)
    {
        confrontGem = false;
        if(direction == 1)
        {
            if(gem.GemExist[1,7]) confrontGem = true;
            else confrontGem = false;
        }
        else if(direction == 0)
        {
            if(gem.GemExist[1,9]) confrontGem = true;
            else confrontGem = false;
        }

        return confrontGem;
    }

    public bool DiscernConfrontTimeItem(int direction)
    {
        confrontTimeItem = false;
        if(direction == 1)
        {
            if(timeItem.TimeItemExist[1,7]) confrontTimeItem = true;
            else confrontTimeItem = false;
        }
        else if(direction == 0)
        {
            if(timeItem.TimeItemExist[1,9]) confrontTimeItem = true;
            else confrontTimeItem = false;
        }

        return confrontTimeItem;
    }

    public bool DiscernConfrontResetPoint()
    {
        // True at MoveCount 99, 199 and so on, one move before DiscernInResetPoint turns true at
        // 100, 200 and also at 0.
        if(block.MoveCount%100 == 99)return true;
        else return false;
    }

    public bool DiscernInResetPoint()
    {
        if(block.MoveCount%100 == 0)return true;
        else return false;
    }

    public bool DiscernOpenDialogue()
    {
        // Hard mode opens none. Otherwise tutorial i opens at MoveCount i (0 or 1) and stage i at
        // (i+1)*100, 100 to 700; the flag is set before returning true, so each opens only while
        // its flag is still false.
        if(!gm.play.hardMode.isHardMode)
        {
            for(int i=0; i<2; i++)
            {
                if(block.MoveCount == i)
                {
                    if(!data.table.gameData.clearTutorial[i]) 
                    {
                        data.table.gameData.clearTutorial[i] = true;
                        return true;
                    }
                }
            }

            for(int i=0; i<7; i++)
            {
                if(block.MoveCount == (i+1)*100)
                {
                    if(!data.table.gameData.clearStage[i])
                    {
                        data.table.gameData.clearStage[i] = true;
                        return true;
                    }
                }
            }
        }
        
        return false;
    }

    public bool DiscernSpeedInput()
    {
        speedInput = false;
        // Under 0.2 s since the previous call counts as speed input; the time is stored on every
        // call, and the first call after Initialize measures from 0.
        if(Time.time - lastCorrectInputTime < 0.2f)
        {
            speedInput = true;
        }
        else
        {
            speedInput = false;
        }
        lastCorrectInputTime = Time.time;
        return speedInput;
    }
}
