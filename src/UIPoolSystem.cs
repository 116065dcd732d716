/*
 * A fixed set of plus-text objects created up front and reused. GetObject takes one out, fills in
 * its text and flags and activates it. DestroyObject puts it back inactive, and ClearPool destroys
 * only the objects currently held.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UIPoolSystem
{
    List<GameObject> _pool;

    public List<GameObject> Pool
    {
        get { return _pool; }
    }

    public UIPoolSystem(int size, GameObject prefab, GameObject parent)
    {
        _pool = new List<GameObject>();

        // Each copy starts inactive under the parent, with its scale reset to one after the
        // reparenting.
        for (int i = 0; i < size; i++)
        {
            GameObject obj = UnityEngine.Object.Instantiate(prefab);
            obj.transform.SetParent(parent.transform);

            obj.SetActive(false);

            obj.transform.localScale = new Vector3(1f, 1f, 1f);

            _pool.Add(obj);
        }
    }

    public GameObject GetObject(Vector2 position, double custRp = -1, bool rp = true)
    {
        // When every object is in use, this returns null, so callers get nothing rather than a new
        // object.
        if (_pool.Count > 0)
        {
            var obj = _pool[0];
            _pool.RemoveAt(0);

            // A custRp of -1 means the text shows MoneyController's rppt; pointsToAdd still
            // receives custRp unchanged.
            double finalRp = custRp == -1 ? MoneyController.Instance.rppt : custRp;

            obj.GetComponentInChildren<Text>().text = string.Format("{0}", finalRp.ToGoodString(true));

            var plusTextScript = obj.GetComponent<PlusTextScript>();
            plusTextScript.rp = rp;

            plusTextScript.pointsToAdd = custRp;


            obj.transform.position = new Vector3(position.x, position.y, 0);

            obj.SetActive(true);

            return obj;
        }

        return null;
    }

    public void DestroyObject(GameObject obj)
    {
        // The object goes to the end of the list, and the next GetObject takes from the front.
        _pool.Add(obj);
        obj.SetActive(false);
    }

    public void ClearPool()
    {
        while (_pool.Count > 0)
        {
            var obj = _pool[0];
            _pool.RemoveAt(0);

            // Objects handed out and not yet returned are not in the list, so this loop does not
            // destroy them.
            GameObject.Destroy(obj);
        }

        // With the list set to null, any later GetObject or DestroyObject on this instance would
        // throw.
        _pool = null;
    }
}
