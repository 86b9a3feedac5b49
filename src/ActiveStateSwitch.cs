/*
 * Blinks two objects, starting with state1 on and swapping which one is active every 0.65 s of
 * scaled time.
 */
using UnityEngine;

public class ActiveStateSwitch : MonoBehaviour
{
  [SerializeField] GameObject state1;
  [SerializeField] GameObject state2;

  private float cnt;
  private float switchInterval = 0.65f;

  void OnEnable()
  {
    state1.SetActive(true);
    state2.SetActive(false);

    cnt = 0;
  }

  void Update()
  {
    cnt += Time.deltaTime;

    if(cnt >= switchInterval)
    {
      cnt = 0;

      state1.SetActive(!state1.activeSelf);
      // Reads state1's new state, so the pair always stays opposite.
      state2.SetActive(!state1.activeSelf);
    }
  }
}
