/*
 * Loops an object toward a target: each frame it moves at most speed × deltaTime toward it, and
 * once the remaining distance fits within one step it waits delay seconds, then jumps back to the
 * position recorded in Start and repeats. With speed 10 at 50 frames per second, a step is 0.2
 * units.
 */
using UnityEngine;


namespace Cult
{
  public class TrainAnimationBehaviour : MonoBehaviour
  {
    public GameObject target;
    public float speed;
    public float delay = 0;

    Vector3 _startPosition;
    float _inTargetPositionTime;

    // Use this for initialization
    void Start()
    {
      _startPosition = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
      var step = speed * Time.deltaTime;

      if (target != null)
      {
        var distance = (transform.position - target.transform.position).magnitude;
        if (distance > step)
        {
          transform.position = Vector3.MoveTowards(transform.position, target.transform.position, step);
        }
        else
        {
          _inTargetPositionTime += Time.deltaTime;
          if (_inTargetPositionTime >= delay)
          {
            transform.position = _startPosition;
            _inTargetPositionTime = 0;
          }
        }
      }
    }
  }
}
