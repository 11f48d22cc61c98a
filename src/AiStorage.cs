/*
 * Pools inactive Ai objects in one list for each of six style indices. getAi returns the oldest
 * stored car of a style, or null when the style is out of range or its list is empty, in which
 * case AiCreator instantiates a new one. putBackAi files a car by its aiStyle.
 */
using UnityEngine;
using System.Collections.Generic;

public class AiStorage : MonoBehaviour {

    private const int AiStyleCount = 6;
    

    List<Ai>[] ais = new List<Ai>[AiStyleCount];

    void Awake()
    {
        //init ais
        for (int i = 0; i < AiStyleCount; i++)
        {
            ais[i] = new List<Ai>();
        }
    }

    //get a valid ai
    public Ai getAi(int aiStyle)
    {
        if (aiStyle >= AiStyleCount || aiStyle < 0)
            return null;

        List<Ai> aiList = ais[aiStyle];

        if (aiList.Count == 0)
            return null;

        Ai ai = aiList[0];
        aiList.RemoveAt(0);

        return ai;
    }

    //put a invalid ai into storage
    public void putBackAi(Ai ai)
    {
        if (ai == null)
            return;

        List<Ai> aiList = ais[ai.aiStyle];
        aiList.Add(ai);
    }
}
