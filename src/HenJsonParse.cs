/*
 * On start, logs ten pairs of random integers in 1–99, one from Unity's generator and one from
 * System.Random, since both treat the upper bound as exclusive. It can also log the title and
 * image of the first book in a JSON string.
 */
using UnityEngine;
using LitJson;

public class HenJsonParse : MonoBehaviour
{
  void Start()
  {
    int min = 1;
    int max = 100;
    for (int i = 0; i < 10; i++)
    {
      int unityVal = Random.Range(min, max);
      System.Random random = new System.Random();
      int realNumbers = random.Next(min, max);

      Debug.Log("PICKED: " + unityVal + " : " + realNumbers);
    }
  }

  void ProcessJsonData( string p_jsonString )
  {
    JsonData someData = JsonMapper.ToObject( p_jsonString );
    Debug.Log( "Data TItle" + someData["book"][0]["title"].ToString() );
    Debug.Log( "imagee" + someData["book"][0]["image"].ToString() );
  }

}
