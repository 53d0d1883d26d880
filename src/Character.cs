/*
 * Shared battle unit for players and enemies: it holds attack, defence and chance stats and
 * changes them through clamped helpers (AddAtk, Heal, Hurt, AddDefMax). Each change is mirrored on
 * sprite digits taken from numSprites and on spawned popup prefabs. Hurt either spends a reborn
 * charge or runs the death path, calling the overridable OnRemoveList first and OnHpZero last. The
 * three attack coroutines and Dodge move the unit, spawn an effect and return it to the position
 * recorded at their start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Character : MonoBehaviour
{
    //Delegates & Events
    public Action OnChangePlace;
    public Action OnPlayerDestory;
    public Action AttackAction;

    //Base Info
    public GameObject HorsePanel;
    public CharacterDefine characterDefine;
    public SpriteRenderer WeaponSp;
    public SpriteRenderer ClothSp;
    public SpriteRenderer HorseSp;
    public SpriteRenderer HorseTailSp;
    public SpriteRenderer AtkSp;
    public SpriteRenderer DefSp;
    public SpriteRenderer BodySp;
    public int placeInList;
    public bool isShield;
    public int dodge = 10;
    public int hit = 10;
    public int crit;
    public int beCrit;
    public float critadd;
    /// <summary>
    /// Extra lives: each charge turns one lethal Hurt into survival at 1 defence.
    /// </summary>
    public int rebornTime;
    public int battleAtk;
    public int battleDef;
    public int battleDefMax;
    /// <summary>
    /// Gap between battleDefMax and battleDef; Hurt recomputes it outright, while ShowHeal lowers
    /// it by the amount healed.
    /// </summary>
    public int battleDefLoss;
    public bool isWeek;
    public Transform shieldMon;

    //Battle
    public bool ChickFullHp()
    {
        // True only when battleDef equals battleDefMax exactly.
        return (battleDef == battleDefMax);
    }
    public void SetOnChangePlace(Action changePlace)
    {
        // Adds to the callbacks already on OnChangePlace instead of replacing them.
        OnChangePlace += changePlace;
    }

    public void ShowAtkNum()
    {
        // battleAtk doubles as the sprite index; AddAtk keeps it within 0 to 30.
        AtkSp.sprite = GameManager.instance.view.numSprites[battleAtk];
    }

    public void ShowDefNum()
    {
        DefSp.sprite = GameManager.instance.view.numSprites[battleDef];
    }

    public void AddAtk(int damage)
    {
        int startAtk = battleAtk;
        // The result is clamped to 0..30; e.g. 29 + 2 gives 30 and 1 - 3 gives 0.
        int endAtk = battleAtk + damage;
        if (endAtk < 0)
        {
            endAtk = 0;
        }
        else if (endAtk > 30)
        {
            endAtk = 30;
        }
        battleAtk = endAtk;
        ShowAtkNum();
    }
    public bool Heal(int num)
    {
        // Returns true when the heal reaches or would pass battleDefMax; e.g. 8/10 healed by 5
        // ends at 10 and reports full.
        bool full = false;
        int startDef = battleDef;
        int endDef = battleDef + num;
        if (endDef >= battleDefMax)
        {
            endDef = battleDefMax;
            full = true;
        }
        battleDef = endDef;
        // The popup and battleDefLoss use the clamped gain (2 in that example), not num.
        ShowHeal(startDef, endDef);
        return full;
    }
    public void ShowHeal(int startDef, int EndDef)
    {
        // No visual change when defence did not move, e.g. Heal(0) or healing at full.
        if (startDef == EndDef)
            return;
        if (EndDef == battleDefMax)
        {
            // Black marks full defence; Hurt turns the digit blue when a hit first drops it from
            // full.
            DefSp.color = Color.black;
        }
        Vector3 pos = new Vector3(0, 1, 0);
        int subDef = EndDef - startDef;
        // A negative change, possible through AddDefMax with a negative amount, spawns no popup
        // and leaves battleDefLoss alone; only the digit below updates.
        if (subDef >= 0)
        {
            GameObject healNum = Instantiate(GameManager.instance.view.healNum);
            healNum.transform.position = transform.position + pos;
            healNum.GetComponent<HealNum>().num.sprite = GameManager.instance.view.numSprites[subDef];
            battleDefLoss -= subDef;
        }
        DefSp.sprite = GameManager.instance.view.numSprites[EndDef];
    }
    public bool Hurt(int damage)
    {
        // Damage is clamped to 0..60 before it is used.
        if (damage > 60)
        {
            damage = 60;
        }
        else if (damage < 0)
        {
            damage = 0;
        }
        bool isDie = false;
        int startDef = battleDef;
        int endDef = battleDef - damage;
        Vector3 pos = new Vector3(1, 1, 0);
        // A hit is lethal when defence would reach 0 or less; e.g. 3 defence taking 3 damage goes
        // down this path.
        if (endDef <= 0)
        {
            if (rebornTime > 0)
            {
                // A reborn charge leaves the unit at 1 defence, shows no damage popup and returns
                // false.
                battleDef = 1;
                battleDefLoss = battleDefMax - battleDef;
                ShowDefNum();
                GameObject rebornFX = Instantiate(Resources.Load("ReBackShow") as GameObject);
                rebornFX.transform.position = transform.position;
                rebornTime--;
            }
            else
            {
                // OnRemoveList runs before the death effects and OnHpZero after them; battleDef
                // itself is left unchanged on death.
                OnRemoveList();
                // Integer Random.Range excludes its max, so the shake strength is always 1 and the
                // vibrato is 1 or 2.
                Camera.main.DOShakePosition(0.35f, UnityEngine.Random.Range(1, 2), UnityEngine.Random.Range(1, 3), 90, true);
                GameObject die = Instantiate(GameManager.instance.view.killNum);
                die.transform.position = transform.position + pos;
                GameObject ghostFx = Instantiate(GameManager.instance.view.Ghost);
                ghostFx.transform.position = transform.position;
                isDie = true;
                OnHpZero();
            }

        }
        else
        {
            Camera.main.DOShakePosition(0.35f, UnityEngine.Random.Range(1, 2), UnityEngine.Random.Range(1, 3), 90, true);
            // The colour turns blue only on the first nonzero hit taken from full defence.
            if (startDef == battleDefMax && damage != 0)
            {
                DefSp.color = Color.blue;
            }
            battleDef = endDef;
            battleDefLoss = battleDefMax - battleDef;
            // This equals the clamped damage; e.g. 10 defence hit for 4 ends at 6 and shows
            // numSprites[4], and zero damage still spawns a 0 popup.
            int subDef = startDef - endDef;
            GameObject Hurt = Instantiate(GameManager.instance.view.hurtNum);
            Hurt.transform.position = transform.position + pos;
            Hurt.GetComponent<HurtNum>().num.sprite = GameManager.instance.view.numSprites[subDef];
            DefSp.sprite = GameManager.instance.view.numSprites[endDef];
        }
        return isDie;
    }
    public void Dodge()
    {
        StartCoroutine(IEdodge());
    }
    public IEnumerator IEdodge()
    {
        Vector3 pos;
        // Enemies sidestep up and everyone else steps down.
        if (this is Enemy)
        {
            pos = Vector3.up;
        }
        else
        {
            pos = Vector3.down;
        }
        // Captured before the tween so the unit returns exactly to its start after 0.7 seconds.
        Vector3 place = transform.position;
        transform.DOMove(transform.position + pos, 0.3f);
        yield return new WaitForSeconds(0.35f);
        GameObject dodgeNum = Instantiate(GameManager.instance.view.DodgeNum);
        dodgeNum.transform.position = transform.position + Vector3.up;
        yield return new WaitForSeconds(0.35f);
        transform.position = place;
    }
    public void RangedAttack(Character enemy)
    {
        StartCoroutine(PlayerRangeHitAttack(enemy));
    }
    public void MeleeAttack(Character enemy)
    {
        StartCoroutine(PlayerMeleeHitAttack(enemy));
    }
    public void MagicAttack(Character enemy)
    {
        StartCoroutine(PlayerMagicHitAttack(enemy));
    }
    public IEnumerator PlayerRangeHitAttack(Character enemy)
    {
        Vector3 playerplace = transform.position;
        Vector3 pos;
        // Players step down and others step up before firing, the reverse of the magic attack.
        if (this is Player)
        {
            pos = Vector3.down;
        }
        else
        {
            pos = Vector3.up;
        }
        SoundManager.instance.PlaySound(2);
        transform.position = transform.position + pos;
        GameObject hit = Instantiate(GameManager.instance.view.rangedAttack);
        hit.transform.position = transform.position;
        // dir points from the target back to the shooter; rotating Vector3.left onto it leaves the
        // projectile's local +x facing the target.
        Vector3 dir = transform.position - enemy.transform.position;
        dir.z = 0;
        float f = Vector3.SignedAngle(Vector3.left, dir, Vector3.forward);
        hit.transform.rotation = Quaternion.Euler(0, 0, f);
        // Flies to where the target stood when the attack began, over the same 0.35 s that the
        // coroutine waits.
        hit.transform.DOMove(enemy.transform.position, 0.35f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(0.35f);
        transform.position = playerplace;
    }
    public IEnumerator PlayerMagicHitAttack(Character enemy)
    {
        Vector3 playerplace = transform.position;
        Vector3 pos;
        if (this is Player)
        {
            pos = Vector3.up;
        }
        else
        {
            pos = Vector3.down;
        }
        transform.position = transform.position + pos;
        yield return new WaitForSeconds(0.1f);
        SoundManager.instance.PlaySound(3);
        GameObject hit = Instantiate(GameManager.instance.view.magicAttack);
        hit.transform.position = enemy.transform.position + Vector3.right;
        yield return new WaitForSeconds(0.25f);
        transform.position = playerplace;
    }
    public IEnumerator PlayerMeleeHitAttack(Character enemy)
    {
        Vector3 playerplace = transform.position;
        // Tweens into the target, plays the sound and effect on arrival, then snaps straight back
        // without a return tween.
        transform.DOMove(enemy.transform.position, 0.35f);
        yield return new WaitForSeconds(0.35f);
        SoundManager.instance.PlaySound(1);
        GameObject hit = Instantiate(GameManager.instance.view.meleeAttack);
        hit.transform.position = transform.position + Vector3.right;
        transform.position = playerplace;
    }

    // Verify player &  enemy die
    protected virtual void OnHpZero()
    {

    }
    /// <summary>
    /// Hooks for subclasses that do nothing here; Hurt calls OnRemoveList at the start of the death
    /// path and OnHpZero at its end.
    /// </summary>
    protected virtual void OnRemoveList()
    {

    }
    public void AddDefMax(int damage)
    {
        int startDef = battleDef;
        // Maximum and current defence move by the same amount, each clamped to 1..60; e.g. 5/10
        // with +6 becomes 11/16, and ShowHeal shows +6.
        battleDefMax += damage;
        if (battleDefMax > 60)
        {
            battleDefMax = 60;
        }
        else if (battleDefMax < 1)
        {
            battleDefMax = 1;
        }
        battleDef += damage;
        if (battleDef > 60)
        {
            battleDef = 60;
        }
        else if (battleDef < 1)
        {
            battleDef = 1;
        }
        ShowHeal(startDef, battleDef);
    }
    public void AddShield()
    {
        // Idempotent: a unit holds at most one shield object under shieldMon.
        if (isShield)
            return;
        Instantiate(GameManager.instance.view.shield, shieldMon);
        isShield = true;
    }
    public void RemoveShield()
    {
        if (!isShield)
            return;
        // Destroy is deferred to the end of the frame, so childCount stays stable while this loop
        // walks the indexes.
        for (int i = 0; i < shieldMon.childCount; i++)
        {
            Destroy(shieldMon.GetChild(i).gameObject);
        }
        isShield = false;
    }
}
