/*
 * Stores a level and a list of place numbers and round-trips them through one comma-separated
 * string, level first: level 3 with places 1 and 4 becomes "3,1,4".
 */
using UnityEngine;
using System.Collections.Generic;

public struct DogtagData
{
    public int level;
    public List<int> places;

    public override string ToString()
    {
        string data = level.ToString();
        foreach(var p in places)
        {
            data += ("," + p.ToString());
        }
        return data;
    }

    public void FromString(string s)
    {
        char[] sep = new char[] { ',' };
        string[] parts = s.Split(sep);

        level = int.Parse(parts[0]);            
        for (int i = 1; i < parts.Length; i ++)
        {
            places.Add(int.Parse(parts[i]));
        }
    }
}
