using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The run's random streams, one per part of the game (map, encounters, battle, rewards...), all seeded from the
/// run's seed so that a run can be replayed. Their state goes into the saved game as strings (NavigationManager
/// writes them with Serialize) and comes back from it in LoadData.
/// </summary>
public class RandomManager : MonoBehaviour, IDataPersistence
{
    private static RandomManager _instance;

    public static RandomManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<RandomManager>();
            }
            if (_instance == null)
            {
                _instance = new GameObject("RandomManager").AddComponent<RandomManager>();
            }
            return _instance;
        }
    }

    public int seed;

    public System.Random gmRandom;
    public System.Random encRandom;
    public System.Random battleRandom;
    public System.Random rewardsRandom;
    public System.Random eventsRandom;
    public System.Random bonusWaveRandom;
    public System.Random creditsRandom;
    public System.Random diceRandom;
    public System.Random cardsRandom;
    public System.Random ritualRandom;
    public System.Random artifactsRandom;
    public System.Random shipsRandom;
    public System.Random modsRandom;

    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
        if (gmRandom == null)
        {
            init(Environment.TickCount & 0xFFFFF);
        }
    }

    // a new run: every stream starts again from the seed
    public void init(int seed)
    {
        this.seed = seed;
        gmRandom = new SavableRandom(seed, 0);
        encRandom = new SavableRandom(seed, 1);
        battleRandom = new SavableRandom(seed, 2);
        rewardsRandom = new SavableRandom(seed, 3);
        eventsRandom = new SavableRandom(seed, 4);
        bonusWaveRandom = new SavableRandom(seed, 5);
        creditsRandom = new SavableRandom(seed, 6);
        diceRandom = new SavableRandom(seed, 7);
        cardsRandom = new SavableRandom(seed, 8);
        ritualRandom = new SavableRandom(seed, 9);
        artifactsRandom = new SavableRandom(seed, 10);
        shipsRandom = new SavableRandom(seed, 11);
        modsRandom = new SavableRandom(seed, 12);
    }

    public void LoadData(GameData data)
    {
        if (string.IsNullOrEmpty(data.gmRandom))
        {
            // nothing saved yet for this run: keep the streams of init
            return;
        }
        seed = data.seed;
        gmRandom = Deserialize(data.gmRandom, gmRandom);
        encRandom = Deserialize(data.encRandom, encRandom);
        battleRandom = Deserialize(data.battleRandom, battleRandom);
        rewardsRandom = Deserialize(data.rewardsRandom, rewardsRandom);
        eventsRandom = Deserialize(data.eventsRandom, eventsRandom);
        bonusWaveRandom = Deserialize(data.bonusWaveRandom, bonusWaveRandom);
        creditsRandom = Deserialize(data.creditsRandom, creditsRandom);
        diceRandom = Deserialize(data.diceRandom, diceRandom);
        cardsRandom = Deserialize(data.cardsRandom, cardsRandom);
        ritualRandom = Deserialize(data.ritualRandom, ritualRandom);
        artifactsRandom = Deserialize(data.artifactsRandom, artifactsRandom);
        shipsRandom = Deserialize(data.shipsRandom, shipsRandom);
        modsRandom = Deserialize(data.modsRandom, modsRandom);
    }

    public void SaveData(GameData data)
    {
        // NavigationManager writes the streams into the saved game
    }

    public int LoadPriority()
    {
        return 0;
    }

    // the state of a stream as a string for the saved game
    public static string Serialize(System.Random random)
    {
        SavableRandom savable = random as SavableRandom;
        return savable == null ? "" : savable.state.ToString("x16", CultureInfo.InvariantCulture);
    }

    // the stream saved by Serialize; the current one if the string holds none
    public static System.Random Deserialize(string serialized, System.Random current)
    {
        ulong state;
        if (string.IsNullOrEmpty(serialized) ||
            !ulong.TryParse(serialized, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out state))
        {
            return current;
        }
        return new SavableRandom(state);
    }

    /// <summary>
    /// A System.Random whose whole state is one 64-bit number (SplitMix64), so that it can be saved and restored.
    /// </summary>
    public class SavableRandom : System.Random
    {
        public ulong state;

        public SavableRandom(int seed, int stream)
        {
            state = ((ulong)(uint)seed << 16) ^ ((ulong)stream * 0x9E3779B97F4A7C15UL);
        }

        public SavableRandom(ulong state)
        {
            this.state = state;
        }

        private ulong NextULong()
        {
            state += 0x9E3779B97F4A7C15UL;
            ulong z = state;
            z = (z ^ (z >> 30)) * 0xBF58476D1CE4E5B9UL;
            z = (z ^ (z >> 27)) * 0x94D049BB133111EBUL;
            return z ^ (z >> 31);
        }

        protected override double Sample()
        {
            return (NextULong() >> 11) * (1.0 / (1UL << 53));
        }

        public override double NextDouble()
        {
            return Sample();
        }

        public override int Next()
        {
            return (int)(NextULong() >> 33);
        }

        public override int Next(int maxValue)
        {
            if (maxValue < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(maxValue));
            }
            return Next(0, maxValue);
        }

        public override int Next(int minValue, int maxValue)
        {
            if (minValue > maxValue)
            {
                throw new ArgumentOutOfRangeException(nameof(minValue));
            }
            ulong range = (ulong)((long)maxValue - minValue);
            return (int)(minValue + (long)(((NextULong() >> 32) * range) >> 32));
        }

        public override void NextBytes(byte[] buffer)
        {
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = (byte)(NextULong() >> 56);
            }
        }
    }
}
