/*
 * Names the lookup tables GetValue can query; each member picks one table and ID column in its
 * switch, with fixed explicit numbers.
 */
namespace ValSys
{
    public enum ValSysGDEnum
    {
        CUSTOMER = 0,
        PLANT = 1,
        AREA = 2,
        INDUSTRY = 3,
        ENGINEER = 4,
        ASM = 5,
        COMPETITOR = 6,
        AGENT = 7,
        PAYMENTTERM = 8,
        REASONFORLOSTQUOTE = 9,
        CUSTOMER_CONTACT = 10,
        ENGINEER_ORDER = 11,
        DELIVERY_POINT = 12,
        PACKING = 13,
        STATUS = 14,
        CURRENCY_TYPE = 15,
        PROJECT_TYPE = 16
    }
}
