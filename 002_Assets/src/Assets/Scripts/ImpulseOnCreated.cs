using Cinemachine;
using UnityEngine;

public class ImpulseOnCreated : MonoBehaviour
{

        CinemachineImpulseSource source;
    // Start is called before the first frame update
    void Start()
    {   
    
    }

}
