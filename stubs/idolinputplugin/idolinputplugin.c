/* Stand-in for the native library idolinputplugin: the device's head-tracking cameras and
   vibration motor behind the facade that AmazonGameInput calls through P/Invoke.
   There is one device. Creating a facade turns head tracking on and releasing one turns it off.
   While tracking, the cameras see one face held still in front of the screen: 1 cm right of
   centre, 2 cm below it, 25 cm away (positions in micrometres), inclined 5 degrees. Each head
   position read is one camera frame of 1/30 s. While the motor runs the device shakes, so the
   face is seen 2 mm to the left and right on alternate frames. No hand is ever seen. */

typedef struct
{
	int tracking;       /* head tracking on */
	int shakeFrames;    /* camera frames left while the motor runs */
	long frame;         /* camera frames taken */
} Device;

static Device s_device;

#define FACE_X 10000.0f
#define FACE_Y -20000.0f
#define FACE_Z 250000.0f
#define FACE_ANGLE 5.0f
#define SHAKE 2000.0f
#define FRAME_MS 33

void *createKinesisFacade(void)
{
	s_device.tracking = 1;
	return &s_device;
}

void releaseKinesis(void *facade)
{
	((Device *)facade)->tracking = 0;
}

void getHeadPosition(void *facade, float *x, float *y, float *z)
{
	Device *d = facade;
	*x = *y = *z = 0.0f;
	if (!d->tracking)
		return;
	d->frame++;
	*x = FACE_X;
	*y = FACE_Y;
	*z = FACE_Z;
	if (d->shakeFrames > 0)
	{
		d->shakeFrames--;
		*x += (d->frame & 1) ? SHAKE : -SHAKE;
	}
}

void getHeadInclinationAngle(void *facade, float *angle)
{
	*angle = ((Device *)facade)->tracking ? FACE_ANGLE : 0.0f;
}

void isFaceDetected(void *facade, int *face)
{
	*face = ((Device *)facade)->tracking;
}

void vibrateDevice(void *facade, int time)
{
	((Device *)facade)->shakeFrames = (time + FRAME_MS - 1) / FRAME_MS;
}

void updateDepthStuff(void *facade, float *x, float *y, float *z, float *sizeX, float *sizeY, int *handPresent)
{
	*x = *y = *z = *sizeX = *sizeY = 0.0f;
	*handPresent = 0;
}
