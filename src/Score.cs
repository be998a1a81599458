/*
 * Serializable pair holding a current score and its best value.
 */
using System;

[Serializable]
public class Score
{
    public int score;
    public int highScore;
}
