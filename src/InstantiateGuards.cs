using System.Collections;
using UnityEngine;

public class InstantiateGuards : MonoBehaviour {
  public float interval;
  public GameObject prefab;

	// Use this for initialization
	void Start () {
    StartCoroutine(SpawnRoutine());
	}

  IEnumerator SpawnRoutine() {
    yield return new WaitForSeconds(interval);
    Instantiate(prefab);

    yield return new WaitForSeconds(interval);
    UnitFactory.Instance.GetUnit(UnitType.Guard, 1, 0);

    yield return new WaitForSeconds(interval);
    UnitFactory.Instance.GetUnit(UnitType.Guard, 5, 0);

    yield return new WaitForSeconds(interval);
    UnitFactory.Instance.GetUnit(UnitType.Guard, 1, 0);

    yield return new WaitForSeconds(interval);
    UnitFactory.Instance.GetUnit(UnitType.Guard, 5, 0);

    yield return new WaitForSeconds(interval);
    UnitFactory.Instance.GetUnit(UnitType.Guard, 0, 0);

    yield return new WaitForSeconds(interval);
    UnitFactory.Instance.GetUnit(UnitType.Guard, 0, 0);

    yield return new WaitForSeconds(interval);
    UnitFactory.Instance.GetUnit(UnitType.Creep, 2, 0);

    yield return new WaitForSeconds(interval);
  }
}
