using UnityEngine;

public class PickUp : MonoBehaviour {

    public int dmgBoost;
    public int healthBoost;
    public int speedBoost;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	} 

    public void OnTriggerEnter(Collider col)
    {
        if(col.gameObject.tag == "Enemy")
        {
            col.GetComponent<bear>().StatBoost(dmgBoost, healthBoost, speedBoost);
            Destroy(this.gameObject);
        }
    }
}
