/*
 * Holds the round's rating, audience, remaining time and win flag in static fields that other
 * scripts read, such as the results screen. Every frame the rating decays, the timer counts down,
 * and the audience drifts up or down depending on how far the rating is from audiencePositive. The
 * timer reaching zero raises TimerEnd with isWin set, and the rating or the audience reaching zero
 * raises Defeat. NPC death events adjust the rating by a per-state price and post a speaker line.
 * A coroutine posts an audience line, chosen by the current rating band, every one to five
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RatingSystem : MonoBehaviour
{
    public static float Rating;
    public static float audience;
    public static float timer;
    public static bool isWin;

    [Header("RatingBehavior")] 
    
    public float ratingFallSpeed = 1;
    public float audiencePositive = 50;
    public float audiencePositiveWeight = 0.3f;

    [SerializeField] private float startRating = 80;
    [SerializeField] private float maxRating = 100;
    [SerializeField] private float startAudience = 50;
    [SerializeField] private float timerTime = 160;

    [Header("RatingMultipliers")]

    [SerializeField] private float normalNpcDeathPrice = 1;
    [SerializeField] private float targetNpcDeathPrice = 2;
    [SerializeField] private float indulgenceNpcDeathPrice = -1;
    
    public Clouder audienceClouds;
    public Clouder speakerClouds;

    public List<string> audiencePerfectReaction = new()
    {
        "Эта креветка, определёно, тут самая крутая!!!",
        "Фишер мы тебя любим!!!",
        "Ничего лучше ещё не видел!!!",
        "Если он выживет, то я рву футболку!!!",
        "Это должен увидеть каждый!!!"
    };

    public List<string> audienceGreateReaction = new()
    {
        "Ох, это было больно!!",
        "Фишер лидирует!!",
        "Удивительное шоу!!",
        "А креветка хорош!!",
        "Газу-Газу!!"
    };

    public List<string> audienceGoodReaction = new()
    {
        "Вот так ему!",
        "Фишер поднажми!",
        "Классное шоу!",
        "Ууууху!",
        "Давай-Давай!"
    };

    public List<string> audienceNormalReaction = new()
    {
        "Неплохо",
        "Эх, больше нечего смотреть по телеку",
        "Прошлый выпуск мне больше нравился",
        "Ну окей",
        "Когда уже что-нибудь случится?"
    };

    public List<string> audienceBadReaction = new()
    {
        "Фуу",
        "Даже футбол смотреть интереснее",
        "Каждый раз одно и то же",
        "Ну и кринж",
        "Лучше бы чёрный экран показывали"
    };

    public List<string> speakerNormalReaction = new()
    {
        "Это был рискованный трюк",
        "Лазер или пропасть?",
        "К успеху шёл, не повезло!",
        "Ой, недоплыл",
        "Рыбы не умеют летать, его не предупреждали?"
    };

    public List<string> speakerTargetReaction = new()
    {
        "Мне он и так не нравился",
        "Это был несчастный случай...",
        "Туда его!... точнее, какая досада",
        "Кто-нибудь помнит вообще, как его звали?",
        "Повезло..."
    };

    public List<string> speakerIndulgenceReaction = new()
    {
        "Надеюсь, это был не Фишер",
        "А я за него болел",
        "Ну и стоило оно того?",
        "Как я после такого смогу спать?",
        "Нееет, только не моего любимчика"
    };

    public delegate void RatingEvent();

    public static event RatingEvent Defeat;
    public static event RatingEvent TimerEnd;
    
    private void Start()
    {
        // Statics are reset in Start because they outlive the scene; without this a new round
        // would begin with the previous round's values.
        Rating = startRating;
        audience = startAudience;
        timer = timerTime;

        isWin = false;
        
        // Subscribing a scene object to a static event needs the matching unsubscribe in
        // OnDestroy, or the event keeps calling into a destroyed component.
        Level1Events.level1NPCDeathEvent += NPCDeath;

        StartCoroutine(AudienceReactionRoutine());
    }

    private void OnDestroy()
    {
        Level1Events.level1NPCDeathEvent -= NPCDeath;
    }

    public float GetMaxRating()
    {
        return maxRating;
    }
    
    /// <summary>
    /// Indulgence deaths use a negative price by default and lower the rating; a Player death
    /// raises Defeat but leaves the rating unchanged.
    /// </summary>
    void NPCDeath(NPC npc)
    {
        switch (npc.state)
        {
            case NPCState.Normal:
                Rating += normalNpcDeathPrice;
                speakerClouds.CreateCloud(speakerNormalReaction[Random.Range(0, speakerNormalReaction.Count)]);
                break;
            case NPCState.Target:
                Rating += targetNpcDeathPrice;
                speakerClouds.CreateCloud(speakerTargetReaction[Random.Range(0, speakerTargetReaction.Count)]);
                break;
            case NPCState.Indulgence:
                Rating += indulgenceNpcDeathPrice;
                speakerClouds.CreateCloud(speakerIndulgenceReaction[Random.Range(0, speakerIndulgenceReaction.Count)]);
                break;
            case NPCState.Player:
                Defeat?.Invoke();
                break;
            case NPCState.Death:
                break;
        }
    }

    void Update()
    {
        CalculateRatingExistence();
    }

    IEnumerator AudienceReactionRoutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(1f, 5f));
            AudienceReaction();

        }
    }

    void AudienceReaction()
    {
        // Bands use the rounded rating: 60.4 rounds to 60 and gets a good reaction, while 60.6
        // rounds to 61 and gets a great one; anything above 80 gets the top band.
        var ratingInt = Mathf.RoundToInt(Rating);
        if (ratingInt <= 20)
        {
            audienceClouds.CreateCloud(audienceBadReaction[Random.Range(0, audienceBadReaction.Count)]);
        }
        else if (ratingInt <= 40)
        {
            audienceClouds.CreateCloud(audienceNormalReaction[Random.Range(0, audienceNormalReaction.Count)]);
        } else if (ratingInt <= 60)
        {
            audienceClouds.CreateCloud(audienceGoodReaction[Random.Range(0, audienceGoodReaction.Count)]);
        } else if (ratingInt <= 80)
        {
            audienceClouds.CreateCloud(audienceGreateReaction[Random.Range(0, audienceGreateReaction.Count)]);
        } else if (ratingInt > 80)
        {
            audienceClouds.CreateCloud(audiencePerfectReaction[Random.Range(0, audiencePerfectReaction.Count)]);
        }
    }

    void CalculateRatingExistence()
    {
        // The cap is applied after the decay, so a rating pushed above maxRating by NPC deaths is
        // cut back to it on the next frame.
        Rating -= ratingFallSpeed * Time.deltaTime;
        if (Rating > maxRating)
        {
            Rating = maxRating;
        }

        // The audience grows when the rating is above audiencePositive and shrinks when it is
        // below. With rating 80, audiencePositive 50 and weight 0.3, it rises by 9 per second; at
        // rating 20 it falls by 9 per second.
        audience += (Rating - audiencePositive) * audiencePositiveWeight * Time.deltaTime;
        
        timer -= Time.deltaTime;
        // Both end checks run in the same frame, so a timer expiry and a zero value together raise
        // both TimerEnd and Defeat. Destroy(this) removes only this component, which also stops
        // its Update and its reaction coroutine.
        if (timer <= 0)
        {
            isWin = true;
            TimerEnd?.Invoke();
            Destroy(this);
        }
        
        if (Rating <= 0 || audience <= 0)
        {
            Defeat?.Invoke();
            Destroy(this);
        }
    }
}
