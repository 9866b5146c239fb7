/*
 * Declares a callback signature carrying a message and three progress values.
 */
namespace QuaneTia
{
    public delegate void UpdProgressWnd(string msg, double cpr, double hpr, double rpr);
}
