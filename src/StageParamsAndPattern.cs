/*
 * StageParams pairs an enemy speed with a spawn rate. Pattern keeps rows of three ids each, added
 * one row at a time through addRow. getUniqueIdList and ToString then read those rows.
 */
using System.Collections.Generic;
using UnityEngine;

public struct StageParams
{
    public readonly float enemySpeed;
    public readonly float spawnRate;

    public StageParams(float spd, float rate)
    {
        this.enemySpeed = spd;
        this.spawnRate = rate;
    }
}

public struct Pattern
{
    public List<int[]> rowList;
    public readonly int id;

    public Pattern(int _id)
    {
        this.id = _id;
        // The list stays null until the first addRow creates it.
        this.rowList = null;
    }

    public void addRow(int col1, int col2, int col3)
    {
        if (this.rowList == null)
        {
            this.rowList = new List<int[]>();
        }

        this.rowList.Add(new int[3] { col1, col2, col3 });
    }

    public List<int> getUniqueIdList()
    {
        // The dictionary acts as a set, so an id counts once however often it appears. For
        // example, rows {1,2,1} and {2,3,3} yield 1, 2 and 3.
        Dictionary<int, bool> idDict = new Dictionary<int, bool>();
        for(int i = 0; i < rowList.Count; i++)
        {
            for(int j = 0; j < rowList[i].Length; j++)
            {
                if(!idDict.ContainsKey(rowList[i][j]))
                {
                    idDict.Add(rowList[i][j], true);
                }
            }
        }

        return new List<int>(idDict.Keys);
    }

    public override string ToString()
    {
        string str = string.Empty;
        if (this.rowList == null) return str;

        for (int i = 0; i < rowList.Count; i++)
        {
            // Each row becomes one text line; the row 1,2,3 gives "1 | 2 | 3".
            str += rowList[i][0] + " | " + rowList[i][1] + " | " + rowList[i][2] + "\n";
        }

        return str;
    }
}
