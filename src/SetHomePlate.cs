/*
 * MakeFlag places a copy of flagObject at the position transform, parents it there at zero local
 * offset, and hides pathObj.
 */
using UnityEngine;

public class SetHomePlate : MonoBehaviour
{

    public GameObject flagObject;
    public Transform position;
    public GameObject pathObj;

    public void MakeFlag()
    {
        var newFlag = (GameObject)Instantiate(flagObject, position.position, flagObject.transform.rotation);
        newFlag.transform.parent = position;
        newFlag.transform.localPosition = Vector3.zero;
        pathObj.SetActive(false);
    }
}
