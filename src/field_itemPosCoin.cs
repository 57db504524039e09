/*
 * Moves a coin from its position toward a viewport point, such as a score display, on each
 * gameManager update tick. It deactivates itself once within one world unit.
 */
using UnityEngine;

public class field_itemPosCoin : MonoBehaviour {
    
    public bool isMove { get; private set; }

    private Vector2 scorePos;

	void Awake()
    {
        gameManager.instance.myUpdate.AddListener(myUpdate);

        isMove = false;
    }

    public void moveToPos(Vector2 _scorePos)
    {
        scorePos = _scorePos;
        
        isMove = true;
    }

    void myUpdate()
    {
        if (!isMove)
        {
            return;
        }

        // scorePos is in viewport coordinates, nudged by 0.05 on both axes before conversion;
        // objectToRectPosition then shifts it 0.3 units right.
        Vector3 rectPos = objectToRectPosition(new Vector3(scorePos.x - 0.05f, scorePos.y + 0.05f, 0));
        float dis = Vector2.Distance(transform.position, rectPos);
        
        if (dis < 1)
        {
            gameObject.SetActive(false);
            isMove = false;
        }

        float rad = Mathf.Atan2(rectPos.y - transform.position.y, rectPos.x - transform.position.x);

        // Moves 35 units per second along the angle to the target.
        transform.Translate(Time.deltaTime * 35 * Mathf.Cos(rad), Time.deltaTime * 35 * Mathf.Sin(rad), 0);
    }

    Vector3 objectToRectPosition(Vector3 WorldObject)
    {
        Vector3 ScreenPos = Camera.main.ViewportToWorldPoint(WorldObject);
        
        return new Vector3(ScreenPos.x + 0.3f, ScreenPos.y, 0);
    }
}
