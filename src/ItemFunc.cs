/*
 * Applies snack effects to combat units. ItemEffect always starts with HeroItemProcess, a random
 * side effect based on the eater, and then branches on the snack type. Single-target snacks change
 * only _TargetUnit. "Super" team snacks use the target's tag ("Player" or "Enemy") to choose
 * CtrlGameManager.Heros or Enemies, and then affect each living unit on that side. factor scales
 * amounts and durations for some snacks only. PlayItemSound picks a sound clip from the unit's
 * hero type.
 */
using System;
using System.Collections.Generic;
using static ToolExtender;
using UnityEngine;

public static class ItemFunc
{
    public enum SnackType
    {
        HuoTui,
        JianLiBao,
        BaWangSi,
        Zhi,
        SuperJianLiBao,
        SanXianYiMian,
        SuperLuoSi,
        LuoSi,
        SuperHuoTui,
        SuperBaWangSi,
        XuRi,
        Bread,
        SuperXuRi,
        SuperBread,
        SuperZhi,
    }
    /// <summary>
    /// The seven non-Super snacks. Super variants are absent from this list.
    /// </summary>
    public static List<SnackType> AvaSnack = new List<SnackType>
    {
        SnackType.HuoTui,
        SnackType.BaWangSi,
        SnackType.JianLiBao,
        SnackType.Zhi,

            SnackType.LuoSi,

            SnackType.XuRi,

            SnackType.Bread,

    };
    /// <summary>
    /// A JinShiProb of 100 or more always triggers StunWarcry. Otherwise a roll in [0,100) below
    /// JinShiProb triggers it, so 30 means about a 30% chance. PangGe also risks a 1 s self-stun.
    /// The chance is max(50 - int*0.1, 10): int 200 gives 30%, and int 400 or more gives the 10%
    /// floor.
    /// </summary>
    static void  HeroItemProcess(CtrlUnit _TargetUnit)
    {
        if(_TargetUnit.JinShiProb >= 100f || UnityEngine.Random.Range(0f,100f)< _TargetUnit.JinShiProb)
        {
            _TargetUnit.StunWarcry();
        }
        if (_TargetUnit._curHeroType == CtrlUnit.HeroType.PangGe)
        {
            if(UnityEngine.Random.Range(0f,100f) < Mathf.Max(50f - _TargetUnit.CurHeroData.GetCurInt()*0.1f,10))
            _TargetUnit.AddBuff(ControlBuff.BuffType.Stun, 1f,Quaternion.Euler(-60,0,0), Vector3.one,new Vector3(1f,9f,0));
        }
    }

    public static void ItemEffect(SnackType _CurSnackType, CtrlUnit _TargetUnit, float factor = 1f)
    {
        // Runs for every snack type, including ones that fall through to default.
        HeroItemProcess(_TargetUnit);
        switch (_CurSnackType)
        {
            case SnackType.HuoTui:
                // Restores half of MaxSpecial times factor. With MaxSpecial 100 and factor 1 that
                // is 50. For units without a special slider it also halves the remaining cooldown,
                // and factor does not change that halving.
                _TargetUnit.MagicRec(_TargetUnit.MaxSpecial * (0.5f * factor));
                if (!_TargetUnit.NeedSpecialSlider)
                {
                    _TargetUnit._CDTimer *= .5f;
                }
                break;
            case SnackType.JianLiBao:
                // MaxHP 1000 with factor 1 heals 200.
                _TargetUnit.Heal(_TargetUnit.MaxHP * 0.2f * factor);
                break;
            case SnackType.BaWangSi:
                _TargetUnit.AddBuff(ControlBuff.BuffType.Hot, 3f * factor ,- 1);
                break;
            case SnackType.Zhi:
                // Does nothing unless the unit is alive and under LouTou. Only the first LouTou
                // buff found is disabled, and a Purify particle is parented to the unit so it
                // follows it.
                if (!_TargetUnit.IsDead && _TargetUnit.IsLouTou)
                {
                    for (int i = 0; i < _TargetUnit._CurBuffs.Count; i++)
                    {
                        if(_TargetUnit._CurBuffs[i].CurBuff == ControlBuff.BuffType.LouTou)
                        {
                            _TargetUnit._CurBuffs[i].DisableBuff();
                            break;
                        }
                    }
                    GameObject go = PoolManager.PoolsArray["_Particles"].BirthGameObject("Purify", _TargetUnit.transform.position, Quaternion.identity);
                    go.transform.SetParent(_TargetUnit.transform);
                }
                break;
            case SnackType.SuperJianLiBao:
                // A unit tagged neither "Player" nor "Enemy" heals no one. Each living unit on the
                // matching side regains a quarter of its own MaxHP times factor.
                if (_TargetUnit.CompareTag("Player"))
                {
                    for (int i = 0; i < CtrlGameManager.Instance.Heros.Count; i++)
                    {
                        if (!CtrlGameManager.Instance.Heros[i].IsDead)
                            CtrlGameManager.Instance.Heros[i].Heal(CtrlGameManager.Instance.Heros[i].MaxHP * (0.25f * factor));
                    }
                }
                else if(_TargetUnit.CompareTag("Enemy"))
                {
                    for (int i = 0; i < CtrlGameManager.Instance.Enemies.Count; i++)
                    {
                        if (!CtrlGameManager.Instance.Enemies[i].IsDead)
                            CtrlGameManager.Instance.Enemies[i].Heal(CtrlGameManager.Instance.Enemies[i].MaxHP * (0.25f * factor));
                    }
                }
                break;

            case SnackType.SanXianYiMian:
                // Duration is 10 s plus LiuMianTime and ignores factor. A LengZi in its special
                // state also gets XunJie for Special/10 seconds, so Special 50 gives 5 s.
                _TargetUnit.AddBuff(ControlBuff.BuffType.SEnhanced, 10f + _TargetUnit.LiuMianTime,-1f);
                if (_TargetUnit._curHeroType == CtrlUnit.HeroType.LengZi && _TargetUnit.IsSpecial)
                {
                    _TargetUnit.AddBuff(ControlBuff.BuffType.XunJie, _TargetUnit.Special / 10f, -1f);
                }
                break;

            case SnackType.LuoSi:
                // Fixed 3 s regardless of factor.
                _TargetUnit.AddBuff(ControlBuff.BuffType.XiLuo, 3f, Quaternion.Euler(-90, 0, 0), Vector3.one, new Vector3(0, 0, 0));
                break;
            case SnackType.SuperLuoSi:
                // Hits every living unit on both sides, whatever the target's tag.
                for (int i = 0; i < CtrlGameManager.Instance.Heros.Count; i++)
                {
                    if (!CtrlGameManager.Instance.Heros[i].IsDead)
                        CtrlGameManager.Instance.Heros[i].AddBuff(ControlBuff.BuffType.XiLuo, 3f, Quaternion.Euler(-90, 0, 0), Vector3.one, new Vector3(0, 0, 0));
                }
                for (int i = 0; i < CtrlGameManager.Instance.Enemies.Count; i++)
                {
                    if (!CtrlGameManager.Instance.Enemies[i].IsDead)
                        CtrlGameManager.Instance.Enemies[i].AddBuff(ControlBuff.BuffType.XiLuo, 3f, Quaternion.Euler(-90, 0, 0), Vector3.one, new Vector3(0, 0, 0));
                }
                break;
            case SnackType.SuperHuoTui:

                if (_TargetUnit.CompareTag("Player"))
                {
                    for (int i = 0; i < CtrlGameManager.Instance.Heros.Count; i++)
                    {
                        if (!CtrlGameManager.Instance.Heros[i].IsDead)
                        {
                            // Gives a flat 100 rather than a share of MaxSpecial, and sets each
                            // cooldown to 0.1 s so the next skill comes almost at once.
                            CtrlGameManager.Instance.Heros[i].MagicRec(100f);
                            CtrlGameManager.Instance.Heros[i]._CDTimer = 0.1f;
                        }
                    }

                }
                else if (_TargetUnit.CompareTag("Enemy"))
                {
                    for (int i = 0; i < CtrlGameManager.Instance.Enemies.Count; i++)
                    {
                        if (!CtrlGameManager.Instance.Enemies[i].IsDead)
                        {
                            CtrlGameManager.Instance.Enemies[i].MagicRec(100f);
                            CtrlGameManager.Instance.Enemies[i]._CDTimer = 0.1f;
                        }
                    }
                }
                break;
            case SnackType.SuperBaWangSi:
                _TargetUnit.AddBuff(ControlBuff.BuffType.SuperHot, 5f * factor, - 1);
                break;
            case SnackType.XuRi:
                _TargetUnit.AddBuff(ControlBuff.BuffType.XiXue, 3f * factor,- 1);
                break;
            case SnackType.Bread:
                _TargetUnit.AddBuff(ControlBuff.BuffType.BaoFu, 5f * factor,Quaternion.Euler(0,0,0),Vector3.one, new Vector3(0, 0, 0));
                break;
            case SnackType.SuperXuRi:
                // Twice XuRi's duration, plus XunJie for the same time.
                _TargetUnit.AddBuff(ControlBuff.BuffType.XiXue, 6f * factor, 50f);
                _TargetUnit.AddBuff(ControlBuff.BuffType.XunJie, 6f * factor, -1f);
                break;
            case SnackType.SuperBread:
                // Raises base stats on the hero data itself, so the gain lasts beyond any buff.
                // Each float text shows the resulting current stat, truncated to an int, in red,
                // green and blue stacked up, centre and down.
                _TargetUnit.CurHeroData.Strength += 10;
                _TargetUnit.CurHeroData.Agility += 10;
                _TargetUnit.CurHeroData.Intelligence += 10;
                 ToolExtender.AddFloatText(_TargetUnit, ((int)_TargetUnit.CurHeroData.GetCurStr()).ToString(), Color.red, Vector3.up);
                ToolExtender.AddFloatText(_TargetUnit, ((int)_TargetUnit.CurHeroData.GetCurAgi()).ToString(), Color.green, Vector3.zero);
                ToolExtender.AddFloatText(_TargetUnit, ((int)_TargetUnit.CurHeroData.GetCurInt()).ToString(), Color.blue, Vector3.down);
                break;
            case SnackType.SuperZhi:
                if (_TargetUnit.CompareTag("Player"))
                {
                    for (int i = 0; i < CtrlGameManager.Instance.Heros.Count; i++)
                    {
                        if (!CtrlGameManager.Instance.Heros[i].IsDead)
                        {
                            // Clears Stun and LouTou from each living unit on the target's side
                            // and adds a Purify particle to each.
                            CtrlGameManager.Instance.Heros[i].RemoveBuff(ControlBuff.BuffType.Stun);
                            CtrlGameManager.Instance.Heros[i].RemoveBuff(ControlBuff.BuffType.LouTou);
                            GameObject go = PoolManager.PoolsArray["_Particles"].BirthGameObject("Purify", CtrlGameManager.Instance.Heros[i].transform.position, Quaternion.identity);
                            go.transform.SetParent(CtrlGameManager.Instance.Heros[i].transform);
                        }
                    }

                }
                else if (_TargetUnit.CompareTag("Enemy"))
                {
                    for (int i = 0; i < CtrlGameManager.Instance.Enemies.Count; i++)
                    {
                        if (!CtrlGameManager.Instance.Enemies[i].IsDead)
                        {
                            CtrlGameManager.Instance.Enemies[i].RemoveBuff(ControlBuff.BuffType.Stun);
                            CtrlGameManager.Instance.Enemies[i].RemoveBuff(ControlBuff.BuffType.LouTou);

                            GameObject go = PoolManager.PoolsArray["_Particles"].BirthGameObject("Purify", CtrlGameManager.Instance.Enemies[i].transform.position, Quaternion.identity);
                            go.transform.SetParent(CtrlGameManager.Instance.Enemies[i].transform);

                        }
                    }
                }
                break;
            default:
                break;
        }
    }

    public static void PlayItemSound(CtrlUnit tarunit)
    {
        // LiuZi and any unlisted type play nothing. PangGe and Aniu share the "xiluo" clip.
        switch (tarunit._curHeroType)
        {
            case CtrlUnit.HeroType.CaiDaoNiu:
                Kernal.SoundManagerAddOne.Instance.PlaySound("wao");
                break;
            case CtrlUnit.HeroType.PangGe:
                Kernal.SoundManagerAddOne.Instance.PlaySound("xiluo");
                break;
            case CtrlUnit.HeroType.LengZi:
                Kernal.SoundManagerAddOne.Instance.PlaySound("lengzidage");
                break;
            case CtrlUnit.HeroType.TieDan:
                Kernal.SoundManagerAddOne.Instance.PlaySound("tiedane");
                break;
			case CtrlUnit.HeroType.LongGe:
				Kernal.SoundManagerAddOne.Instance.PlaySound("longgehe");
				break;
			case CtrlUnit.HeroType.LiuZi:
				break;
            case CtrlUnit.HeroType.Aniu:
                Kernal.SoundManagerAddOne.Instance.PlaySound("xiluo");
                break;

			default:
                break;

        }
    }


}
