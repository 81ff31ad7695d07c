/*
 * A shop that the player toggles with E when within interactionDistance. While it is open, time is
 * paused, player input is blocked and guns are put away. Buy buttons call TryBuy with an item
 * index. TryBuy charges the price through Player.CoinState, applies one of five effects, and marks
 * one-time items as bought. The dash-immunity button starts locked and opens only after the plain
 * dash is bought.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Shop : MonoBehaviour
{
    public Player player;

    [Header("Настройки")]
    public float interactionDistance = 3f;
    [Header("UI")]
    public GameObject shopUI;
    public Button[] buyButtons;
    public GameObject[] priceTexts;
    [Header("Цены")]
    public int[] itemPrices = { 100, 50, 50, 100, 10 }; // Айтем 1, 2, 3, 4 и 5

    private bool _isShopOpen = false;
    [SerializeField] private AudioClip popSound;
    [SerializeField] private AudioClip successSound;

    void Start()
    {
        // Player.Instance is assigned in Player.Awake, so it is already set here.
        player = Player.Instance;
        shopUI.SetActive(false);
        LockButton(3, "Закрыто");
    }

    void Update()
    {
        float distance = Vector3.Distance(transform.position, player.transform.position);
        // Update keeps running at time scale 0, so E and Escape can still close the shop while
        // paused. E works only in range, Escape from anywhere.
        if (distance <= interactionDistance && Input.GetKeyDown(KeyCode.E))
        {
            if (!_isShopOpen)
                OpenShop();
            else
                CloseShop();
        }

        if (_isShopOpen && Input.GetKeyDown(KeyCode.Escape))
        {
            CloseShop();
        }
    }

    void OpenShop()
    {
        SoundManager.Instance.PlaySound(popSound);
        shopUI.SetActive(true);
        Player.InputBlock = true;
        player.CloseGuns();
        _isShopOpen = true;
        // At time scale 0 physics steps and WaitForSeconds stop and Time.deltaTime is 0, which
        // freezes Player timers and coroutines.
        Time.timeScale = 0f; // Пауза
    }

    void CloseShop()
    {
        shopUI.SetActive(false);
        Player.InputBlock = false;
        player.OpenGuns();
        // Afterward nowGun is 1 and canChangeGun is false.
        player.canChangeGun = false;
        _isShopOpen = false;
        Time.timeScale = 1f; // Возобновление времени
    }

    public void TryBuy(int index)
    {
        // Out-of-range indices return silently, before any sound plays.
        if (index < 0 || index >= itemPrices.Length) return;

        SoundManager.Instance.PlaySound(popSound);
        int price = itemPrices[index];
        // An exact amount is enough: 100 coins buys a 100-coin item and leaves 0.
        if (player.coins >= price)
        {
            SoundManager.Instance.PlaySound(successSound);
            player.CoinState(-price);
            Debug.Log($"Куплен предмет {index} за {price} монет");

            ApplyEffect(index);

            // Кнопку можно отключить или обновить
            if (index != 4)
            {
                priceTexts[index].SetActive(false);
                SetButtonState(index, "Куплено", false);
            }


            // Buying the dash opens the immunity item. Buying that calls UpdDashLvL again, raising
            // the level from 1 to 2.
            if (index == 2)
            {
                UnlockButton(3, "Купить");
            }
        }
        else
        {
            Debug.Log("Не хватает монет!");
        }
    }

    void ApplyEffect(int index)
    {
        switch (index)
        {
            case 0:
                BuyShotgun();
                break;
            case 1:
                BuyRifle();
                break;
            case 2:
                UnlockDash();
                break;
            case 3:
                UnlockDashImmunity();
                break;
            case 4:
                RestoreHealth();
                break;
        }
    }

    void BuyShotgun()
    {
        Debug.Log("Дробовик активирован");
        player.AddGun(3);
    }
    void BuyRifle()
    {
        Debug.Log("Винтовка активирован");
        player.AddGun(1);
    }
    void UnlockDash()
    {
        Debug.Log("Открыт рывок");
        player.UpdDashLvL();
    }
    void UnlockDashImmunity()
    {
        Debug.Log("Открыт рывок с неуязвимостью");
        player.UpdDashLvL();
    }
    void RestoreHealth()
    {
        Debug.Log("Востановление HP");
        player.Heal();
    }

    void LockButton(int index, string label)
    {
        buyButtons[index].interactable = false;
        buyButtons[index].GetComponentInChildren<TMP_Text>().text = label;
        priceTexts[index].SetActive(false);
    }

    void UnlockButton(int index, string label)
    {
        buyButtons[index].interactable = true;
        buyButtons[index].GetComponentInChildren<TMP_Text>().text = label;
        priceTexts[index].SetActive(true);
    }

    void SetButtonState(int index, string label, bool interactable)
    {
        buyButtons[index].interactable = interactable;
        buyButtons[index].GetComponentInChildren<TMP_Text>().text = label;
    }
}
