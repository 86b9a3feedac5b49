/*
 * Draws wave types at random without repeats: each eligible type comes out once per shuffled round
 * before any type comes out again. SetEligible filters the enum T by registered data and Rank, and
 * DrawNext refills from that list when a round is used up.
 */
using TorsaRen;
using System.Collections.Generic;
using System.Linq;

namespace Training
{
    public class WavePool<T>
    {
        private List<T> pool, eligible;

        // Wave info
        public Dictionary<T, IWaveData> Data = new Dictionary<T, IWaveData>();

        public int Rank { get; set; }

        public void Add(T type, IWaveData data) => Data.Add(type, data);

        public T DrawNext()
        {
            // Requires SetEligible to have run; an empty eligible list leaves pool empty, and
            // pool[0] then throws.
            if (pool == null || pool.Count == 0)
            {
                pool = new List<T>();
                foreach (T item in eligible)
                    pool.Add(item);

                SGExtCollection.Randomize(pool);
            }

            T result = pool[0];
            pool.RemoveAt(0);
            return result;
        }

        public void SetEligible(bool init = false)
        {
            // (recompute eligible collection)
            eligible = new List<T>();

            // Changes in eligibility reach draws only once the current round runs out, because
            // pool is not rebuilt here.
            foreach (T item in System.Enum.GetValues(typeof(T)).Cast<T>())
            {
                if (Data.ContainsKey(item))
                {
                    IWaveData data = Data[item];
                    if (Rank >= data.RankRequired)
                        eligible.Add(item);
                }
            }
        }
    }
}
