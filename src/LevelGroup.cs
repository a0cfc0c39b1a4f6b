/*
 * On start, LevelGroup finds every LevelNode under it and fetches this page's levels from
 * LevelManager. It then gives each node its 1-based level number and LevelInfo.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class LevelGroup : MonoBehaviour
{
    public int groupIndex = 0;  
    // Start is called before the first frame update
    void Start()
    {
        // Passing true includes inactive children, so hidden nodes are numbered too.
        LevelNode[] holders = gameObject.
            GetComponentsInChildren<LevelNode>(true);

        // This is the zero-based index of the page's first level. If the per-page count were 10,
        // group 2 would start at 20, and its nodes would get levels 21, 22 and so on.
        int level = groupIndex * GlobalConfig.MAX_LEVEL_COUNT_PET_PAGE;

        List<LevelInfo> infos =
            LevelManager.instance.GetGroupLevels(level);

        for (int i = 0; i < holders.Length; i++)
        {
            LevelNode holder = holders[i];
            // Nodes beyond the number of returned levels are left without Init.
            if (i < infos.Count)
            {
                holder.Init(level + i + 1, infos[i]);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
