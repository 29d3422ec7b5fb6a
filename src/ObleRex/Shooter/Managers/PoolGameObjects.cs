namespace ObleRex.Shooter.Managers {
  using System;
  using UnityEngine;

  /// <summary>
  /// Hands out an inactive copy of its prefab: one of its own inactive children, or else a new one
  /// instantiated under itself.
  /// </summary>
  public class PoolGameObjects : MonoBehaviour {
    public GameObject prefab;

    public GameObject GetObject(Transform parent) {
      GameObject someObject = TakeObject();
      someObject.transform.SetParent(parent, false);
      return someObject;
    }

    public GameObject GetObject(Vector3 position, Quaternion rotation) {
      GameObject someObject = TakeObject();
      someObject.transform.position = position;
      someObject.transform.rotation = rotation;
      return someObject;
    }

    public GameObject GetObject(Vector3 position, Quaternion rotation, Boolean active) {
      GameObject someObject = GetObject(position, rotation);
      someObject.SetActive(active);
      return someObject;
    }

    private GameObject TakeObject() {
      foreach (Transform child in transform) {
        if (!child.gameObject.activeSelf) {
          return child.gameObject;
        }
      }
      GameObject someObject = Instantiate(prefab, transform);
      someObject.SetActive(false);
      return someObject;
    }
  }
}
