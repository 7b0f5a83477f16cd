// Stand-in for RNGNeeds (weighted random picking): ProbabilityList, its items and influence providers.
using System;
using System.Collections.Generic;

// The game implements the provider both as RNGNeeds.IProbabilityInfluenceProvider and, without a using,
// as plain IProbabilityInfluenceProvider: the global one carries the members, RNGNeeds' one extends it.
public interface IProbabilityInfluenceProvider
{
    string InfluenceInfo { get; }
    float ProbabilityInfluence { get; }
}

namespace RNGNeeds
{
    public interface IProbabilityInfluenceProvider : global::IProbabilityInfluenceProvider { }

    public enum PreventRepeatMethod { Off, Spread, Repick, Shuffle }

    [Serializable]
    public class ProbabilityItem<T>
    {
        public T Value;
        public float BaseProbability;
        public bool Enabled = true;
        public bool Locked;
        public bool IsDepletable;
        public int Units = 1;
        public int MaxUnits = 1;
        public global::IProbabilityInfluenceProvider InfluenceProvider;

        public ProbabilityItem() { }
        public ProbabilityItem(T value, float probability) { Value = value; BaseProbability = probability; }

        public bool IsAvailable => Enabled && (!IsDepletable || Units > 0);

        // The item's influence provider (set on the item, else the value itself) shifts its weight:
        // weight * (1 + influence), influence clamped to [-1, 1], -1 gives it no weight, 1 doubles it (all-zero weights fall back to a uniform pick).
        public float Weight {
            get {
                float w = Math.Max(0f, BaseProbability);
                var provider = InfluenceProvider ?? (Value as global::IProbabilityInfluenceProvider);
                if (provider != null) w *= 1f + Math.Clamp(provider.ProbabilityInfluence, -1f, 1f);
                return Math.Max(0f, w);
            }
        }

        public ProbabilityItem<T> Copy() => (ProbabilityItem<T>)MemberwiseClone();
    }

    [Serializable]
    public class ProbabilityList<T>
    {
        readonly List<ProbabilityItem<T>> items = new List<ProbabilityItem<T>>();
        public PreventRepeatMethod PreventRepeat = PreventRepeatMethod.Off;
        public bool MaintainPickCountIfDisabled;
        public int LastPickedIndex { get; private set; } = -1;

        public int ItemCount => items.Count;
        public int EnabledItemsCount { get { int n = 0; foreach (var i in items) if (i.Enabled) n++; return n; } }

        public ProbabilityItem<T> AddItem(T value, float probability = 1f) {
            var item = new ProbabilityItem<T>(value, probability);
            items.Add(item);
            return item;
        }

        // The item is copied so that enabling/disabling it here leaves the source list alone.
        public ProbabilityItem<T> AddItem(ProbabilityItem<T> item) {
            var copy = item.Copy();
            items.Add(copy);
            return copy;
        }

        public void RemoveItem(int index) { items.RemoveAt(index); LastPickedIndex = -1; }
        public bool RemoveItem(T value) {
            int i = items.FindIndex(x => EqualityComparer<T>.Default.Equals(x.Value, value));
            if (i < 0) return false;
            RemoveItem(i);
            return true;
        }

        public ProbabilityItem<T> GetProbabilityItem(int index) => items[index];
        public void SetItemEnabled(int index, bool enabled) => items[index].Enabled = enabled;
        public void SetAllItemsEnabled(bool enabled) { foreach (var i in items) i.Enabled = enabled; }
        public void RefillItems() { foreach (var i in items) if (i.IsDepletable) i.Units = i.MaxUnits; }

        // Weighted pick over the available (enabled, not depleted) items; default(T) when none can be picked.
        public T PickValue() => TryPickValueWithIndex(out var value, out _) ? value : default(T);



        public bool TryPickValueWithIndex(out T value, out int index) {
            index = PickIndex();
            if (index < 0) { value = default(T); return false; }
            var item = items[index];
            if (item.IsDepletable) item.Units--;
            LastPickedIndex = index;
            value = item.Value;
            return true;
        }

        int PickIndex() {
            var weights = new float[items.Count];
            float total = 0f;
            int available = 0, lastAvailable = -1;
            for (int i = 0; i < items.Count; i++) {
                if (!items[i].IsAvailable) continue;
                weights[i] = items[i].Weight;
                total += weights[i];
                available++;
                lastAvailable = i;
            }
            if (available == 0) return -1;
            // Repeat prevention: leave out the last pick while another item has a chance.
            if (PreventRepeat != PreventRepeatMethod.Off && LastPickedIndex >= 0 && LastPickedIndex < items.Count
                && total - weights[LastPickedIndex] > 0f) {
                total -= weights[LastPickedIndex];
                weights[LastPickedIndex] = 0f;
            }
            if (total <= 0f) {
                // All weights are zero: pick uniformly among the available items.
                int k = UnityEngine.Random.Range(0, available);
                for (int i = 0; i < items.Count; i++) if (items[i].IsAvailable && k-- == 0) return i;
                return lastAvailable;
            }
            float r = UnityEngine.Random.Range(0f, total);
            int last = -1;
            for (int i = 0; i < items.Count; i++) {
                if (weights[i] <= 0f) continue;
                last = i;
                if (r < weights[i]) return i;
                r -= weights[i];
            }
            return last;
        }
    }
}
