/*
 * When the wearer dies, every player in playerList gains 8 hit and 8 dodge, with dodge capped at
 * 75, and code 2 is reported.
 */
using System.Collections.Generic;
using UnityEngine;
// 战友会衣
public class Cloth04 : ClothItem
{
    public override bool OnDie(out int buffshow)
    {
        List<Player> players = GameManager.instance.model.playerList;
        for (int i = 0; i < players.Count; i++)
        {
            #region
            players[i].dodge += 8;
            if (players[i].dodge > 75)
            {
                players[i].dodge = 75;
            }
            #endregion
            players[i].hit += 8;
        }
        buffshow = 2;
        return true;
    }
}
