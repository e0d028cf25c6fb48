/*
 * Moves this object along a PathCreator path at speed units per second and can turn a separate
 * view model to the path's rotation plus an Euler offset; an assigned rigidbody is made kinematic
 * so the direct position writes drive it.
 */
using PathCreation;
using UnityEngine;

public class PathFollower : MonoBehaviour
{
  public float speed = 55f;
  public PathCreator pathCreator;
  public Rigidbody rb;
  public Transform ViewModel;
  public Vector3 ViewModelAdjust;
  public bool RotateFollower;
  public EndOfPathInstruction endInstruction;
  private float distanceTravelled;

  private void Start()
  {
    if (!this.rb)
      return;
    this.rb.isKinematic = true;
  }

  private void Update()
  {
    if (this.pathCreator == null)
      return;
    this.transform.position = this.pathCreator.path.GetPointAtDistance(this.distanceTravelled, this.endInstruction);
    if (this.RotateFollower)
      this.ViewModel.rotation = this.pathCreator.path.GetRotationAtDistance(this.distanceTravelled, this.endInstruction) * Quaternion.Euler(this.ViewModelAdjust);
    // Distance advances after sampling, so the first frame sits at the path's start.
    this.distanceTravelled += this.speed * Time.deltaTime;
  }
}
