/*
 * Describes one preset board square of the kind listed in Conditions.defaultSquares: its X and Y
 * position, its SQUARE_TYPE, a number value and whether it is a target.
 */
using UnityEngine;
using TMPro;
using System;

[Serializable]
public class DefaultSquare
{
    public enum SQUARE_TYPE
    {
        NORMAL_NUMBER,              // 챦쨠 쫞
        STONE,                      // 沼
        NOT_BREAK_STONE,            // 콜좂 썞 쮜
        RANDOM_CHANGE,              // 첔얉 줮턆
        MOVE,                       // 첔얉 첇쫚줮
        EXCHANGE,                   // 쩛 쥜
        FALL,                       // 쨮

        DYNAMITE,                   // 얛쟞콰
    }


    public int X;
    public int Y;
    public int value;
    public SQUARE_TYPE type;

    public bool isTarget;

    /// <summary>
    /// value defaults to 0 and isTarget to false, so a plain square needs only its position and
    /// type.
    /// </summary>
    public DefaultSquare(int X, int Y, SQUARE_TYPE type, Int32 value = 0, Boolean isTarget = false)
    {
        this.X = X;
        this.Y = Y;
        this.type = type;
        this.value = value;
        this.isTarget = isTarget;
    }
}
