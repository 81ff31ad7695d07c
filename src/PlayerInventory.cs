/*
 * Holds the player's inventory state (selected gun, unlocked guns, coins, saved coins, key level
 * and dash level) and the small methods that change it. Player inherits this class and reads these
 * fields every frame.
 */
using UnityEngine;

public class PlayerInventory : MonoBehaviour
{
    [SerializeField] public int nowGun = 0;
    [Header("Инвентарь")]
    [Header("Оружие")]
    [SerializeField] public bool canChangeGun = true;
    [SerializeField] public bool canUseGun1 = false;
    [SerializeField] public bool canUseGun2 = false;
    [SerializeField] public bool canUseGun3 = false;
    [Header("Монеты и ключи")]
    [SerializeField] public int coins = 0;
    public int saveCoins = 0;
    [SerializeField] public int keyLvL = 0;
    [Header("Dash")]
    public int dashLvL = 0;

    public void UpdCoins(int coinsCount)
    {
        coins += coinsCount;
        // Clamps at zero: 5 coins changed by -10 leaves 0.
        if(coins < 0)
        {
            coins = 0;
        }
    }

    public void UpdDashLvL()
    {
        // Capped at 2. Level 1 enables the dash cooldown in Player, and level 2 adds immunity to
        // hits while dashing.
        if(dashLvL < 2)
        {
            dashLvL++;
        }
    }

    public void CloseGuns()
    {
        nowGun = 0;
        canChangeGun = false;
    }

    public void OpenGuns()
    {
        canChangeGun = true;
        // Selects gun 1 even before it is unlocked. Player.UpdateGunState only shows it once
        // canUseGun1 is true.
        nowGun = 1;
    }

    public void AddGun(int gunType)
    {
        // Values other than 1, 2 or 3 unlock nothing.
        if (gunType == 1)
        {
            canUseGun1 = true;
        }
        if (gunType == 2)
        {
            canUseGun2 = true;
        }
        if (gunType == 3)
        {
            canUseGun3 = true;
        }
    }

}
