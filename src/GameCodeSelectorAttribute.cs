/*
 * Unity property attribute that carries a UseDefaultDrawer flag and a fixed list of game code
 * strings.
 */
using System.Collections.Generic;
using UnityEngine;
public class GameCodeSelectorAttribute : PropertyAttribute
{

    public bool UseDefaultDrawer = false;
    /// <summary>
    /// An instance field, so each attribute instance builds its own copy of this list.
    /// </summary>
    public List<string> lstGameCode = new List<string>{"baucuasv","minipoker","minipoker1","minipoker2","minipoker3","minislot33","minislot331","minislot332","minislot333","slotmachine","slotmachine1","slotmachine11","slotmachine12","slotmachine13","slotmachine2","slotmachine21","slotmachine22","slotmachine23","slotmachine3","slotmachine31","slotmachine32","slotmachine33","slotmachine4","slotmachine41","slotmachine42","slotmachine43","taixiusv"};

}
