/*
 * Bundles a stage's clear settings: the CLEAR_TYPE, its value and subValue, the star point values,
 * a turn limit and the preset squares, all set once through the constructor.
 */
using System;

public class Conditions
{
    public enum CLEAR_TYPE
    {
        LEVEL,
        STONE_BREAK,
        MAKE_NUMBER,
        COMBO,
        CROSS,
        TARGET,
        DELETE_COUNT,
    }

    public CLEAR_TYPE type;         // 첇썞 왩쵣
    public Int32 value;             // 첇썞 왩쵣챵 쨬줳
    public Int32 subValue;          // 첇썞 왩쵣쨠 콜줳쫔 쨬줳
    public Int32[] starPoints;      // 챳 쨬줳
    public DefaultSquare[] defaultSquares;
    public Int32 turnLimit;

    /// <summary>
    /// The arrays are stored by reference, so later changes made by the caller show up here;
    /// subValue is 0 when it is left out.
    /// </summary>
    public Conditions(CLEAR_TYPE type, Int32 value, Int32 turnLimit, Int32[] starPoints, DefaultSquare[] squares, Int32 subValue = 0)
    {
        this.type = type;
        this.value = value;
        this.defaultSquares = squares;
        this.subValue = subValue;
        this.starPoints = starPoints;
        this.turnLimit = turnLimit;
    }

    private void MakeDefaultSquares()
    {

    }
}
