/*
 * Carries the outcome of a battle: GameResult holds the finished flag and the player numbers of
 * the winning and losing sides, and GameEndedArgs wraps it as event data.
 */
using System;
using System.Collections.Generic;

// what CellGrid.GameEnded tells: who won the battle
public class GameResult
{
    public bool IsFinished;
    public List<int> WinningPlayers;
    public List<int> LoosingPlayers;

    public GameResult(bool isFinished, List<int> winningPlayers, List<int> loosingPlayers)
    {
        IsFinished = isFinished;
        WinningPlayers = winningPlayers;
        LoosingPlayers = loosingPlayers;
    }
}

public class GameEndedArgs : EventArgs
{
    public GameResult gameResult;

    public GameEndedArgs(GameResult result)
    {
        gameResult = result;
    }
}
