/// <summary>
/// Each comment names the feeling that the effect stands for.
/// </summary>
public enum EmotionId
{
    Neutral = 0,
    Slow, //Submission
    Strong, //Domination
    Loud, //Confidence
    Shout, //Fear
    Tease, // Fun
    Noise, // Energy
    Shake, // Panic
    Mute, // Shyness
    Declaim // Amazement
}
