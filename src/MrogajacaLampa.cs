using UnityEngine;

public class MrogajacaLampa : MonoBehaviour
{
    public GameObject czymMrugaj;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // czymMrugaj is active with 80% probability each frame, so the flicker rate follows the
        // frame rate.
        if ( Random.value < 0.8f )
        {
            czymMrugaj.SetActive(true);
        }
        else
        {
            czymMrugaj.SetActive(false);
        }
    }
}
