/*
 * Declares a soldier action that adds nothing to SoldierActionBase.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoldierActionRunAim : SoldierActionBase { }
