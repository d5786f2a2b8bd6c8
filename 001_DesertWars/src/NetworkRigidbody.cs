using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Sends the rigidbody state of owned objects and smooths remote copies toward a buffered,
/// time-delayed playback of the received states.
/// </summary>
public class NetworkRigidbody : Photon.MonoBehaviour
{
    public PhotonView _photonView;

    
    private int m_TimestampCount;

    /// <summary>
    /// Remote objects are drawn this many seconds behind network time, so that two received states
    /// usually bracket the render time.
    /// </summary>
    public double m_InterpolationBackTime = 0.22;
    public double m_ExtrapolationLimit = 0.5;
    public Rigidbody rigidbody;

    
    /// <summary>
    /// Fraction of the gap to the target that is closed each FixedUpdate, for position, velocity
    /// and angular velocity.
    /// </summary>
    private float interpolationConstant = 0.1f;
    NetworkTimer _networkTime;
    
    // We store twenty states with "playback" information
    [NonSerialized]
    State[] m_BufferedState = new State[20];

    void Awake()
    {
        var go = GameObject.FindGameObjectWithTag("PhotonScripts");
        if (go != null)
        {
            _networkTime = go.GetComponent<NetworkTimer>();
        }
    }

    private double NetworkTime
    {
        get { return _networkTime.time; }
    }

    /// <summary>
    /// Always 0, so the steering angle sent and stored is always 0.
    /// </summary>
    private float CarSteeringAngle { 
        get { return 0; }
    }

    struct State
    {
        internal double timestamp;    // Время игрового мира, когда состояние было записано
        internal Vector3 pos;          // Позиция рациоида тс
        internal Vector3 velocity;      // Скорость рациодида тс
        internal Quaternion rot;       // Ориентация рациоида тс
        internal Vector3 angularVelocity;
        internal float steerAngle;
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {

            Vector3 pos = transform.position;
            Quaternion rot = transform.rotation;
            Vector3 velocity = rigidbody.velocity;
            Vector3 angularVelocity = rigidbody.angularVelocity;
            double timestamp = NetworkTime;

            // The send order must match the receive order below, because PhotonStream values are
            // read by position.
            stream.SendNext(pos);
            stream.SendNext(velocity);
            stream.SendNext(rot);
            stream.SendNext(angularVelocity);
            stream.SendNext(timestamp);
            stream.SendNext(this.CarSteeringAngle);

        }
        else
        {
            //Recieve the state data
            Vector3 pos = (Vector3)stream.ReceiveNext();
            Vector3 velocity = (Vector3)stream.ReceiveNext();
            Quaternion rot = (Quaternion)stream.ReceiveNext();
            Vector3 angularVelocity = (Vector3)stream.ReceiveNext();
            double timestamp = (double)stream.ReceiveNext();
            float steerAngle = (float)stream.ReceiveNext();

            // Shift buffer contents, oldest data erased, 18 becomes 19, ... , 0 becomes 1
            for (int i = m_BufferedState.Length - 1; i >= 1; i--)
            {
                m_BufferedState[i] = m_BufferedState[i - 1];
            }

            // Save currect recieved state as 0 in the buffer, safe haven
            State state = new State();
            state.timestamp = timestamp;
            state.pos = pos;
            state.velocity = velocity;
            state.rot = rot;
            state.angularVelocity = angularVelocity;
            // The received steerAngle is not stored. The local CarSteeringAngle (0) is used
            // instead.
            state.steerAngle = this.CarSteeringAngle;

            m_BufferedState[0] = state;

            // Increment state count but never exceed buffer size
            m_TimestampCount = Mathf.Min(m_TimestampCount + 1, m_BufferedState.Length);

            // Check integrity, lowest numbered state in the buffer is newest and so on
            for (int i = 0; i < m_TimestampCount - 1; i++)
            {
                if (m_BufferedState[i].timestamp < m_BufferedState[i + 1].timestamp)
                    Debug.Log("State inconsistent");
            }

        }
    }

    void FixedUpdate()
    {
        if (_photonView.isMine) return;
        // A zero timestamp means no state has been received yet.
        if (m_BufferedState[0].timestamp == 0) return;
        //This is the target playback time of the rigid body
        double interpolationTime = NetworkTime - m_InterpolationBackTime;

        //мы показываем состояния с интерполяцией подчиняясь планируемому расписанию
        if (m_BufferedState[0].timestamp > interpolationTime)
        { 
            for (int i = 1; i < m_TimestampCount; i++)
            {
                // Найдем первый сохраненный в буфере стейт, который лучше совпадает с целевым для рендера,
                // потом интерполируем его с предыдущим
                if (m_BufferedState[i].timestamp <= interpolationTime || i == m_TimestampCount - 1)
                {
                    State rhs = m_BufferedState[i - 1];
                    State lhs = m_BufferedState[i];
                    
                    // Вычисляем t - интерполяционный параметр, определяющий позицию тс между предыдущим и следующим стейтами
                    // Игровые тики переводим в секунды и делим разницу на эту величину,
                    // в итоге t получится от 0 до 1, что будет означать прогресс между этими стейтами.
                    var length = rhs.timestamp - lhs.timestamp;
                    float t = 0.0F;
                    //  The two states will usually have different timestamps, so the interval and thus t will be non-zero.
                    if (length > 0.0001) t = (float)((interpolationTime - lhs.timestamp) / length);

                    // Update object's position based on interpolating between the two states and lerping between them using interval fraction t

                    var newPosition = Vector3.Lerp(lhs.pos, rhs.pos, t);
                    newPosition = Vector3.Lerp(transform.position, newPosition, interpolationConstant);
                    
                    transform.position = newPosition;
                    
                    var newRotation = Quaternion.Slerp(lhs.rot, rhs.rot, t);
                    // Rotation follows the interpolated target much faster (0.85) than position
                    // and velocity (0.1).
                    newRotation = Quaternion.Slerp(transform.rotation, newRotation, 0.85f);
                    
                    transform.rotation = newRotation;
                    
                    var newVelocity = Vector3.Lerp(lhs.velocity, rhs.velocity, t);
                    newVelocity = Vector3.Lerp(rigidbody.velocity, newVelocity, interpolationConstant);
                    
                    rigidbody.velocity = newVelocity;
                    
                    var newAngularVelocity= Vector3.Lerp(lhs.angularVelocity, rhs.angularVelocity, t);
                    newAngularVelocity = Vector3.Lerp(rigidbody.angularVelocity, newAngularVelocity, interpolationConstant);
                    
                    rigidbody.angularVelocity = newAngularVelocity;
 
                    break;
                }
            }

        }
        else
        {
            // Предполагаем тс и ее вращение как будто они продолжают двигаться с посленей позиции и вращением 
            float extrapolationTime = Mathf.Min((float)(NetworkTime - m_BufferedState[0].timestamp), (float)m_ExtrapolationLimit);
            
            State latest = m_BufferedState[0];

            // Linear prediction from the newest state. For example, pos (0,0,0) with velocity
            // (10,0,0) and 0.05 s elapsed gives (0.5,0,0).
            Vector3 extrapolatedPosition = m_BufferedState[0].pos + m_BufferedState[0].velocity * extrapolationTime;



            // The angular velocity is split into a magnitude and a unit axis, and rotated by
            // magnitude times elapsed time.
            float angle = latest.angularVelocity.magnitude;
            Vector3 axis = angle > 0.0001f ?
                new Vector3(latest.angularVelocity.x / angle, latest.angularVelocity.y / angle,
                    latest.angularVelocity.z / angle) : Vector3.up;

            Quaternion extrapolatedRotation = m_BufferedState[0].rot * Quaternion.AngleAxis(angle * extrapolationTime * Mathf.Rad2Deg, axis);

            var newPosition = Vector3.Lerp(transform.position, extrapolatedPosition, interpolationConstant);
            transform.position = newPosition;

            var newRotation = Quaternion.Slerp(transform.rotation, extrapolatedRotation, interpolationConstant);
            transform.rotation = newRotation;

            var newVelocity = Vector3.Lerp(rigidbody.velocity, m_BufferedState[0].velocity, interpolationConstant);
            rigidbody.velocity = newVelocity;
            
            var newAngularVelocity = Vector3.Lerp(rigidbody.angularVelocity, m_BufferedState[0].angularVelocity, interpolationConstant);
            rigidbody.angularVelocity = newAngularVelocity;
        }
    }
}
