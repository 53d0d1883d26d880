/*
 * When the wearer dies, AddShield runs on every player; those already shielded are unchanged. Code
 * 2 is reported.
 */
using System.Collections.Generic;
using UnityEngine;
//战衣神盾
public class Cloth07 : ClothItem
{
    public override bool OnDie(out int buffshow)
    {
        List<Player> players = GameManager.instance.model.playerList;
        for (int i = 0; i < players.Count; i++)
        {
            players[i].AddShield();
        }
        buffshow = 2;
        return true;
    }
}
