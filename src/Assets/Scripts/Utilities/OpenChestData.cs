using UnityEngine;

public class OpenChestData
{
    public int itemAmountRequire;
    public Sprite spriteItemRequire;
    public bool canOpen;
}
