/*
 * NPC conversation in stages, driven by keys while the player is within interactionDistance: E
 * opens, Space advances after the current line finishes typing, and Escape closes. StartDialogue
 * picks the stage's lines and blocks player input. ShowLine types each line; past the last one it
 * ends the dialogue, marks the stage finished and fires TriggerEvent once. After that only
 * waitingLine is shown until AdvanceStage moves to the next stage and clears the flags.
 * TriggerEvent raises the player's keyLvL, which teleport hints compare against.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class NPCDialogue : MonoBehaviour
{
    [Header("Настройки")]
    public Transform player;
    public float interactionDistance = 6f;
    
    public string[] stage1Lines = new string[]
    {
        "Ты новенький, да?",
        "Хорошо. У нас тут беда с монстрами, что лезут отовсюду.",
        "Ты ведь поможешь нам?",
        "Держи пистолет, он поможет тебе.",
        "Однако, если хочешь чего-то получше, то сходи в Магазин.",
        "Отправляйся на восток, в пещеры.",
        "Там живут фиолетовые демоны.",
        "Они медленные и атакуют только с близи.",
        "Но бьют больно и в стае опасны. Будь осторожен.",
        "Как закончишь — возвращайся. Я скажу, куда двигаться дальше.",
        "Первая цель — пещеры. Удачи."
    };

    public string[] stage2Lines = new string[]
    {
        "Неплохо справился. Но это только начало.",
        "Дальше идут затопленные равнины на западе.",
        "Неосторожный шаг — и ты утонешь. Передвигайся осторожно.",
        "Местные твари умеют стрелять с большого расстояния.",
        "Соберись. Это не прогулка.",
        "Следующая цель — затопленная равнина!"
    };

    public string[] stage3Lines = new string[]
    {
        "Ты уже далеко зашёл. Осталась финальная зона.",
        "Песчаные равнины находятся на севере.",
        "Они усеяны кактусами и красными демонами.",
        "Демоны как камикадзе — быстрые и взрываются, но они довольно слабые.",
        "Через кактусы же насквозь получится только с помощью улучшенного навыка.",
        "Если ещё не прокачал его — сейчас самое время.",
        "Это финальный рывок. Не подведи.",
        "Пески ждут. Удачи."
    };
    
    [TextArea]
    public string waitingLine = "Я уже всё рассказала. Теперь это твоя миссия.";

    [Header("UI")]
    public GameObject dialogueUI;
    public TMP_Text dialogueText;

    [Header("Текущая стадия")]
    public int dialogueStage = 1;
    /// <summary>
    /// Assigned in Start, so it is null for code that runs before this object's Start.
    /// </summary>
    public static NPCDialogue Instance;

    private string[] currentLines;
    private int currentIndex = 0;
    private bool dialogueActive = false;
    private bool finishedStage = false;
    private bool isTyping = false;
    private Coroutine typingCoroutine;
    private float timer;
    private bool finishedStageShown;

    void Start()
    {
        Instance = this;
        dialogueUI.SetActive(false);
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (Vector3.Distance(player.position, transform.position) <= interactionDistance)
        {
            if (Input.GetKeyDown(KeyCode.E))
            {
                Debug.Log("npc E" + dialogueActive.ToString());
                if (!dialogueActive)
                {
                    StartDialogue();
                }   
            }
            if (dialogueActive && Input.GetKeyDown(KeyCode.Escape))
            {
                EndDialogue();
            }
            if (dialogueActive && Input.GetKeyDown(KeyCode.Space))
            {
                // Space is ignored while a line is typing, so a line cannot be skipped half
                // written.
                if (!isTyping)
                    NextLine();
            }
        }
    }

    void StartDialogue()
    {
        dialogueActive = true;
        // Input stays blocked until EndDialogue clears it.
        Player.InputBlock = true;
        dialogueUI.SetActive(true);

        // Если стадия завершена — показываем последнюю строку
        if (finishedStage)
        {
            if (typingCoroutine != null) StopCoroutine(typingCoroutine);
            typingCoroutine = StartCoroutine(TypeLine(waitingLine));
            return;
        }

        switch (dialogueStage)
        {
            case 1: currentLines = stage1Lines; break;
            case 2: currentLines = stage2Lines; break;
            case 3: currentLines = stage3Lines; break;
            // Any stage above 3 falls back to a single closing line.
            default: currentLines = new string[] { "Ты убил всех монстров, спасибо, это великолепная работа!" }; break;
        }

        currentIndex = 0;
        ShowLine();
    }

    void ShowLine()
    {
        if (currentIndex < currentLines.Length)
        {
            if (typingCoroutine != null) StopCoroutine(typingCoroutine);
            // Stopping the previous typing coroutine keeps two lines from writing into the text at
            // once.
            typingCoroutine = StartCoroutine(TypeLine(currentLines[currentIndex]));
        }
        else
        {
            finishedStage = true; // Стадия закончена — сохраняем флаг
            EndDialogue();

            // finishedStageShown keeps the reward from repeating if the stage ends again before
            // AdvanceStage.
            if (!finishedStageShown) // показываем только один раз
            {
                TriggerEvent();
                finishedStageShown = true;
            }
        }
    }

    IEnumerator TypeLine(string line)
    {
        isTyping = true;
        dialogueText.text = "";

        foreach (char c in line)
        {
            dialogueText.text += c;
            // Realtime waits keep typing going even when Time.timeScale is 0; at 0.03 seconds per
            // character, a 40-character line takes about 1.2 seconds.
            yield return new WaitForSecondsRealtime(0.03f); // Скорость печати
        }

        isTyping = false;
    }

    void NextLine()
    {
        if (isTyping) return;

        currentIndex++;
        ShowLine();
    }

    void EndDialogue()
    {
        
        dialogueActive = false;
        
        Player.InputBlock = false; 
        dialogueUI.SetActive(false);
        // Restores normal time on every close.
        Time.timeScale = 1f;
        Debug.Log("end dialogue");
    }

    void TriggerEvent()
    {
        Debug.Log($"Стадия {dialogueStage} завершена — открываем локацию");

        if (dialogueStage == 1)
        {
            // Only finishing stage 1 unlocks the second gun, while every stage adds one key level.
            Player.Instance.canUseGun2 = true;
        }
        Player.Instance.keyLvL += 1;
    }
    
    public void AdvanceStage()
    {
        Debug.LogWarning("advance stage");
        dialogueStage += 1;
        // Resetting currentIndex and the flags makes the next E start the new stage from its first
        // line.
        currentIndex = 0;
        dialogueActive = false;
        finishedStage = false;
        isTyping = false;
        finishedStageShown = false;
    }
}
