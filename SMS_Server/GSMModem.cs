/*
 * Holds identifying details of a GSM modem: device name, port, model and IMEI set by the
 * constructor, with PhoneNumber assigned separately.
 */
namespace SMS_Server
{
    public class GSMModem
    {
        public string DeviceName;
        public string PortName;
        public string Model;
        public string IMEINumber;
        public string PhoneNumber;

        public GSMModem(string devicename, string portname, string model, string imei)
        {
            DeviceName = devicename;
            PortName = portname;
            Model = model;
            IMEINumber = imei;
        }
    }
}
