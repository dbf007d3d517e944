/*
 * Declares the actype enum; its numbered comments give member integer values, counting from zero.
 */
using System;
using Random = UnityEngine.Random;

using UnityEngine;



public enum actype
{
    //0
    dps,
    //1
    nexuscost,
    //2
    chargedbonus,
    //3
    gembonus,
    //4
    reaper,
    //5
    clickdmg,
    none,

    //7
    itemfind,
    none2,
    none3
}
