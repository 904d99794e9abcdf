/*
 * Groups tagged background objects into layers, one per entry of m_backgroundTags, and shifts them
 * once in Start. Callers then move and grow each layer at its own rate, passing camera motion or a
 * zoom delta, which gives a per-layer parallax. The speed, size and move arrays are indexed by the
 * same layer number, so each must be at least as long as m_backgroundTags. The layer dictionary is
 * static and outlives any one instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundLayerManager : MonoBehaviour
{
  public string[] m_backgroundTags;
  public Vector3[] m_backgroundDeltaSpeed;
  public Vector3[] m_backgroundDeltaSize;
  public Vector3[] m_backgroundMove;

  static Dictionary<int, List<GameObject>> m_backgrounds = new Dictionary<int, List<GameObject>>();

  CameraController m_cameraController;

  static BackgroundLayerManager m_Instance;
  
  public static BackgroundLayerManager getInstance()
  {
    return m_Instance;
  }

  void initSingleton()
  {
    if (m_Instance)
      Debug.Log("Error! Create duplicate singleton");
    else
      m_Instance = this;
  }

  void Awake()
  {
    initSingleton();
    // Clearing is needed because the static dictionary survives scene loads; without it, Start's
    // Add would throw on a key left from an earlier load.
    m_backgrounds.Clear();
  }

  void Start()
  {
    for (int j = 0; j < m_backgroundTags.Length; j++)
    {
      List<GameObject> layerObjs = new List<GameObject>();
      GameObject[] objects = GameObject.FindGameObjectsWithTag(m_backgroundTags[j]);
      foreach (GameObject obj in objects)
      {
        layerObjs.Add(obj);
      }
      // Key j ties this list to entry j of the speed, size and move arrays.
      m_backgrounds.Add(j, layerObjs);
    }

    foreach (KeyValuePair<int, List<GameObject>> objPair in m_backgrounds)
    {
      for (int i = 0; i < objPair.Value.Count; i++)
      {
        // Objects destroyed since lookup test false and are skipped here and in move and scale.
        if (objPair.Value[i])
          objPair.Value[i].transform.position += m_backgroundMove[objPair.Key];
      }
    }

    m_cameraController = CameraController.getInstance();
  }


  public void move(Vector3 move)
  {
    foreach (KeyValuePair<int, List<GameObject>> objPair in m_backgrounds)
    {
      for (int i = 0; i < objPair.Value.Count; i++)
      {
        if (objPair.Value[i])
        {
          Vector3 curMove = move;
          // Only x and y are scaled and z passes through unchanged; with speed (0.5, 0.2), a move
          // of (2, 1, 0) shifts the layer by (1, 0.2, 0).
          curMove.x *= m_backgroundDeltaSpeed[objPair.Key].x;
          curMove.y *= m_backgroundDeltaSpeed[objPair.Key].y;
          objPair.Value[i].transform.position += curMove;
        }
      }
    }
  }

  public void scale(float scale)
  {
    foreach (KeyValuePair<int, List<GameObject>> objPair in m_backgrounds)
    {
      // Layers whose size delta is zero are neither grown nor lowered.
      if (m_backgroundDeltaSize[objPair.Key] != Vector3.zero)
      {
        for (int i = 0; i < objPair.Value.Count; i++)
        {
          if (!objPair.Value[i]) continue;
          Vector3 add = new Vector3(scale * m_backgroundDeltaSize[objPair.Key].x,
                                    scale * m_backgroundDeltaSize[objPair.Key].y,
                                    scale * m_backgroundDeltaSize[objPair.Key].z);
          objPair.Value[i].gameObject.transform.localScale += add;
          Vector3 pos = objPair.Value[i].gameObject.transform.position;
          // Each call also lowers the object by half the scale value; scale 0.2 with size delta
          // (1, 1, 0) adds (0.2, 0.2, 0) to localScale and moves it down 0.1.
          pos.y -= scale * 0.5f;
          objPair.Value[i].gameObject.transform.position = pos;
        }
      }
    }
  }
}
