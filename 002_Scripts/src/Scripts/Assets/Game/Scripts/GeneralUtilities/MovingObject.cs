/*
 * Spawns one randomly chosen prefab at this spawner and moves it until it gets too far away, then
 * replaces it. The spawned object gets a random speed, a fixed rotation and, for characters, a
 * walking state. Cars move along their own rotated right axis; others move along Forward in world
 * space.
 */
using UnityEngine;

public class MovingObject : MonoBehaviour
{
    public float DistanceToMove = 5.0f;
    public float MaxSpeed = 15.0f;
    public float MinSpeed = 8f;
    public GameObject[] ObjectsToMove;
    public bool car = true;

    public Vector3 RotationAmount;

    public Vector3 Forward;

    private GameObject m_currentObject;
    private float m_speed = 0.0f;

    void Start()
    {
        // The int overload of Random.Range excludes its upper bound, so any index of ObjectsToMove
        // can be picked.
        m_currentObject = Instantiate(ObjectsToMove[Random.Range(0, ObjectsToMove.Length)], transform.position, transform.rotation) as GameObject;

        m_speed = Random.Range(MinSpeed, MaxSpeed);

        m_currentObject.transform.Rotate(RotationAmount);

        if (!car)
        {
            m_currentObject.GetComponent<Character>().SetCharacterState(CharacterState.Walking);

        }

    }

    void OnDisable()
    {
        if (m_currentObject)
        {
            Destroy(m_currentObject);
        }
    }


    void Update()
    {
        // A destroyed object compares equal to null in Unity, so the frame after the destroy
        // below, a new instance is spawned.
        if (m_currentObject == null)
        {
            m_currentObject = Instantiate(ObjectsToMove[Random.Range(0, ObjectsToMove.Length)], transform.position, transform.rotation) as GameObject;

            m_speed = Random.Range(MinSpeed, MaxSpeed);

            m_currentObject.transform.Rotate(RotationAmount);

            if (!car)
            {
                m_currentObject.GetComponent<Character>().SetCharacterState(CharacterState.Walking);

            }


        }

        if (car)
        {
            // Translate uses local space by default, so RotationAmount sets the car's heading.
            m_currentObject.transform.Translate(Vector3.right * m_speed * Time.deltaTime);
        }
        else
        {

            m_currentObject.transform.position = m_currentObject.transform.position + Forward * m_speed * Time.deltaTime;

        }
     

        // At speed 10 with DistanceToMove 5, an object lasts about half a second.
        if ((m_currentObject.transform.position - transform.position).magnitude > DistanceToMove)
        {
            Destroy(m_currentObject);
        }
    }
}
