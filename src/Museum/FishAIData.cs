/*
 * Lookup table of per-fish movement settings for the aquarium, keyed by catch id and built on the
 * first Get. Each entry holds a size, two Couple ranges named speedX and speedY, and two flags. In
 * the table, fish with symmetric horizontal ranges have lookAtAngle set. Fish with positive-only
 * horizontal ranges have it clear, and most of those have oneWay set.
 */
using System.Collections.Generic;
using Fishing;
using TorsaRen;

namespace Museum
{
	/// <summary>
	/// Read only class stating fish AI characteristics.
	/// </summary>
	public class FishAIData
	{
		private Dictionary<CatchId, FishAIDataStru> fishMoveData;

		/// <summary>
		/// Initialize at first request.
		/// </summary>
		private void init()
		{
			fishMoveData = new Dictionary<CatchId, FishAIDataStru>();
			// Constructor arguments are size, speedX, speedY, lookAtAngle and oneWay, in that
			// order; Red gets size 1, speedX (-9, 9) and speedY (-4, 4).
			fishMoveData[CatchId.Red] = new FishAIDataStru(1f, new Couple(-9f, 9f), new Couple(-4f, 4f), true, false);
			fishMoveData[CatchId.Yellow] = new FishAIDataStru(1f, new Couple(-9f, 9f), new Couple(-1, 1), true, false);
			fishMoveData[CatchId.Cyan] = new FishAIDataStru(2f, new Couple(-6f, 6f), new Couple(-1, 1), true, false);
			fishMoveData[CatchId.Purple] = new FishAIDataStru(3f, new Couple(-5f, 5f), new Couple(-1, 1), true, false);
			fishMoveData[CatchId.Blue] = new FishAIDataStru(2f, new Couple(-5, 5), new Couple(-2, 2), true, false);
			fishMoveData[CatchId.Fire] = new FishAIDataStru(1f, new Couple(-12, 12), new Couple(-5, 5), true, false);

			fishMoveData[CatchId.Green] = new FishAIDataStru(5f, new Couple(3, 4), new Couple(-1, 1), false, false);
			fishMoveData[CatchId.Ball] = new FishAIDataStru(3f, new Couple(2, 4), new Couple(-1, 1), false, true);

            fishMoveData[CatchId.Brown] = new FishAIDataStru(5f, new Couple(3f, 5f), new Couple(-1f, 1f), false, true);
            fishMoveData[CatchId.Golden] = new FishAIDataStru(6f, new Couple(3f, 6f), new Couple(-1f, 1f), false, true);
            fishMoveData[CatchId.Dolphin] = new FishAIDataStru(10f, new Couple(5f, 10f), new Couple(-2f, 2f), false, true);
        }
        public FishAIDataStru Get(CatchId id)
        {
            // The null check makes the first call pay for building the table, and later calls
            // reuse it.
            if (fishMoveData == null)
                init();

            // An id with no entry in init makes the dictionary indexer throw KeyNotFoundException.
            return fishMoveData[id];
        }
    }

    /// <summary>
    /// Fish behavior data.
    /// </summary>
    public class FishAIDataStru
    {
        public readonly float size;
        public readonly Couple speedX;
        public readonly Couple speedY;
        public readonly bool lookAtAngle;
        public readonly bool oneWay;

        public FishAIDataStru(float size, Couple speedX, Couple speedY, bool lookAtAngle, bool oneWay)
        {
            this.size = size;
            this.speedX = speedX;
            this.speedY = speedY;
            this.lookAtAngle = lookAtAngle;
            this.oneWay = oneWay;
        }
    }
}
