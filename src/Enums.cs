/*
 * Defines the numeric codes this integration passes between callers and the cash register:
 * adjustment kinds, command and operation identifiers, sale and document types, setting flags, log
 * actions, prompt kinds and error codes. The public enums are the caller-facing API, and the
 * internal ones are visible only inside this assembly. Most enums start at zero, so an unset field
 * holds their first member.
 */
namespace IntegrationCore
{
    /// <summary>
    /// Two low bits encode the kind. Bit 0 set means surcharge and bit 1 set means percent, so 3 is
    /// a percentage surcharge and 0 is an amount discount.
    /// </summary>
    public enum AdjustmentType
    {
        DiscountByAmount = 0,
        SurchargeByAmount = 1,
        DiscountByPercent = 2,
        SurchargeByPercent = 3,
    }

    /// <summary>
    /// None is 0, so a newly declared field of this type reads as None until it is set.
    /// </summary>
    public enum TocuhScreenCmd
    {
        None = 0,
        MakeActive = 1,
        MakePassive = 2,
        GetStatus = 3,
    }

    /// <summary>
    /// Active is 0, so an unassigned value of this type reads as Active rather than Passive.
    /// </summary>
    public enum ActivePassive
    {
        Active = 0,
        Passive = 1
    }

    /// <summary>
    /// Values run from 0 to 17 with no gaps, one per named command.
    /// </summary>
    public enum XmlCommand
    {
        Init = 0,
        Pair = 1,
        Login = 2,
        Logout = 3,
        TrySale = 4,
        GetSaleResult = 5,
        TrySettingDownload = 6,
        LockedKey = 7,
        OpenKey = 8,
        XReport = 9,
        ZReport = 10,
        FiscalReference = 11,
        ZDetail = 12,
        RemoveSettings = 13,
        TransFile = 14,
        SlipInfo = 15,
        OpenDrawer = 16,
        TrySettingsUpload = 17,
    }

    public enum PaperChangeCmd
    {
        None = 0,
        ApprovedPaperChange = 1,
        UnapprovedPaperChange = 2
    }

    public enum SaleItemType
    {
        SectionSale = 0,
        SaleByPluNo = 1,
        NewPluSale = 2
    }

    /// <summary>
    /// Every member except None is a distinct power of two, so settings combine with bitwise OR and
    /// are tested with AND; for example, Product | Section gives 0x18. The type has no Flags
    /// attribute, so a combined value prints as its number, 24, rather than as member names.
    /// </summary>
    public enum SettingItem
    {
        None = 0,
        ProductVersion = 0x1,
        SectionVersion = 0x2,
        VatgroupVersion = 0x4,
        Product = 0x8,
        Section = 0x10,
        Vatgroup = 0x20,
        ReceiptHeader = 0x40,
        Cashier = 0x80,
        Exchange = 0x100,
        OtherPayments = 0x200,
        OtherSettings = 0x400,
    }

    /// <summary>
    /// Numbered 0 to 15 in sequence, and visible only inside this assembly.
    /// </summary>
    internal enum FastOperation
    {
        FAST_OP_LOGOUT = 0,
        FAST_OP_LOGIN = 1,
        FAST_OP_OPEN_DRAWER = 2,
        FAST_OP_LOCK_KEYPAD = 3,
        FAST_OP_UNLOCK_KEYPAD = 4,
        FAST_OP_CASHIN = 5,
        FAST_OP_CASHOUT = 6,
        FAST_OP_LAST_RECEIPT_COPY = 7,
        FAST_OP_CHANGE_PRINTER = 8,
        FAST_OP_VATDISTRIBUTION_INSALE = 9,
        FAST_OP_CHECK_TSM_CONNECTION = 10,
        FAST_OP_MANAGE_DEVICE_LOG = 11,
        FAST_OP_CMD_TOUCH_SCREEN = 12,
        FAST_OP_CMD_REBOOT_DEVICE = 13,
        FAST_OP_CMD_PAPER_CHANGE = 14,
        FAST_OP_CMD_AUTO_LOGIN = 15
    }

    public enum LogManageType
    {
        LogNone = 0,
        LogStart = 1,
        LogStop = 2,
        LogClear = 3,
        LogStatus = 4,
        LogReceive = 5
    }

    /// <summary>
    /// These numbers differ from StartDocType. FoodCheck is 2 here but STRT_DOC_FOODCHK is 4, so a
    /// direct cast from one type to the other gives the wrong document type.
    /// </summary>
    public enum SaleType
    {
        Default = 0,
        Invoice = 1,
        FoodCheck = 2,
        Advance = 3,
        Service = 4,
        TaxFree = 5,
        ReturnTicket = 6,
        ExpenseBill = 7,
        FiscalInvoice = 8,
        SelfEmploymentReceipt = 9,
        ETicket = 10,
        GroupETicket = 11
    }

    /// <summary>
    /// Codes are written as a mix of hex and decimal literals. Ranges such as 0x52 to 0x5A and 0x5C
    /// to 0x5F have no name, and 0x3EA (1002) is skipped in the block that starts at 0x3E8.
    /// </summary>
    public enum FcrError
    {
        None = 0,
        SequenceNrNotReceived = 1,
        ZReportRequired = 2,
        InvalidItemsCounter = 3,
        SaleDetailBlockNotReceived = 4,
        SalesNotFound = 5,
        ReferenceNumberUsedBefore = 6,
        ExceedsReceiptLimit = 7,
        InvalidCashierId = 8,
        RequiredTagNotReceived = 9,
        TotalBlockNrNotReceived = 0xA,
        CurrentBlockNrNotReceived = 0xB,
        SectionVersionNotReceived = 0xC,
        VatVersionNotReceived = 0xD,
        PluVersionNotReceived = 0xE,
        SaleReferenceNumNotReceived = 0xF,
        SaleReferenceNumCanNotBeZero = 0x10,
        InvalidPluVersion = 0x11,
        InvalidSectionVersion = 0x12,
        InvalidVatVersion = 0x13,
        CashierIdNotReceived = 0x14,
        TotalBlockCounterCanNotBeZero = 0x15,
        CardNotRead = 0x16,
        MissingPackage = 0x17,
        SalesOfZNotExists = 0x18,
        InvalidPlu = 0x19,
        InvalidSection = 0x1A,
        InvalidPaymentTotal = 0x1B,
        InvalidPrice = 0x1C,
        InvalidVatgroup = 0x1D,
        NotEnoughStock = 0x1E,
        InvalidItemAdjustment = 0x1F,
        InvalidVatRate = 0x20,
        InvalidSurcharge = 0x21,
        InvalidDiscount = 0x22,
        LoginLogoutFailed = 0x23,
        SlipCouldnotPrint = 0x24,
        InvalidCreditAmount = 0x25,
        InvalidExchangeAmount = 0x26,
        InvalidSSN_VatNumber = 0x27,
        UnAuthorizedCashier = 0x28,
        InvalidOtherPayments = 0x29,
        PayItemsOverLoad = 0x2A,
        InvalidBlockNumber = 0x2B,
        InvalidRcptTime = 0x2C,
        ZReportNotFound = 0x2D,
        BankNotDefinedOnSystem = 0x2E,
        InvalidBankOpType = 0x2F,
        InvalidStanNo = 0x30,
        InvalidBatchNo = 0x31,
        /// <summary>
        /// 50 equals 0x32, which fills the slot between InvalidBatchNo 0x31 and InvalidBankRefNo
        /// 0x33.
        /// </summary>
        InvalidAcqId = 50,
        InvalidBankRefNo = 0x33,
        BillCompanyMax = 0x34,
        InvalidBillFirm = 0x35,
        InvalidFiscalId = 0x36,
        InvalidZNo = 0x37,
        InvalidDocNo = 0x38,
        InvalidEruNo = 0x39,
        BankOperationUnsuccessfull = 0x3A,
        InvalidInvoiceParameters = 0x3B,
        /// <summary>
        /// 60 equals 0x3C, which sits between 0x3B and 0x3D.
        /// </summary>
        ThisAreaIsReserved = 60,
        VatsCantBeSame = 0x3D,
        CashierPasswdTooShort = 0x3E,
        CashierLoginRequire = 0x3F,
        InvalidAdjustmentCounter = 0x40,
        SaleAlreadyStarted = 0x41,
        InvalidSeparatedParameter = 0x42,
        SeparatedFailedCheckErrorCodes = 0x43,
        SeperatedSaleMustBeTerminate = 0x44,
        AnySeperatedSaleStarted = 0x45,
        EruCopyNotFound = 70,
        InvalidWeighablePlu = 0x47,
        ExtPrnConnErr = 0x48,
        TsmConnectionError = 0x49,
        DeviceLogNotActive = 0x4A,
        FiscalReportUnsuccesful = 0x4B,
        InvalidExchange = 0x4C,
        ExchangeCantBeSame = 0x4D,
        OtherPayCantBeSame = 0x4E,
        PrinterNeeded = 0x4F,
        SequenceNrMismatches = 80,
        InAnotherPCSale = 0x51,
        SystemBusy = 0x5B,
        SystemError = 0x60,
        /// <summary>
        /// 100 - 1 is a constant expression equal to 99 (0x63), one below CommError 0x64.
        /// </summary>
        LicenceRequired = 100 - 1,
        CommError = 0x64,
        UnexpectedMessageId = 0x65,
        InvalidMessagePacket = 0x66,
        InvalidMessageLen = 0x67,
        InvalidBlockLen = 0x68,
        ZCouldNotBeParsed = 0x69,
        /// <summary>
        /// 200 equals 0xC8 and starts the run that goes on with 0xC9 to 0xCB.
        /// </summary>
        SerialNumberMismatch = 200,
        CertificateFail = 0xC9,
        AESFail = 0xCA,
        KeyCheckFail = 0xCB,
        UnmanagedApiFormat = 0x100,
        /// <summary>
        /// 0x3E8 is 1000, and this block runs to 0x3FD (1021).
        /// </summary>
        ErrorNullParams = 0x3E8,
        CommTypeNotDefined = 0x3E9,
        CommTimeout = 0x3EB,
        OpenSocketFail = 0x3EC,
        KeyGenerationFail = 0x3ED,
        CommReceiveTimeout = 0x3EE,
        MessageTypeNotFound = 0x3EF,
        MessageTlvError = 0x3F0,
        KeyNotFound = 0x3F1,
        CommComportOpenFail = 0x3F2,
        CommComportOpenFail2 = 0x3F3,
        CommComportOpenFail3 = 0x3F4,
        CommSendFail = 0x3F5,
        LrcFail = 0x3F6,
        CrBusy = 0x3F7,
        SendMessageTooLong = 0x3F8,
        ReceiveMessageTooLong = 0x3F9,
        CfgFileNotFound = 0x3FA,
        BlockFileNotFound = 0x3FB,
        MemoryAllocationError = 0x3FC,
        IpConfigError = 0x3FD,
        /// <summary>
        /// 0xB001 is 45057 and 65534 is 0xFFFE; both fit the default int underlying type.
        /// </summary>
        PaperNotExist = 0xB001,
        ExternalPrinterNotConnected = 0xB002,
        OKCInSeparatedSale = 0xB003,
        CRBusyAfterReboot = 65534,
    }

    /// <summary>
    /// The values 6, 9, 17 and 20 are not consecutive, so casting any other integer gives an
    /// unnamed LineStyle.
    /// </summary>
    public enum LineStyle
    {
        Normal = 6,
        Bold = 9,
        Ean = 17,
        Ean13 = 20
    }

    public enum RequestPromtType
    {
        REQ_NONE = 0,
        REQ_MENU = 1,
        REQ_BOOLEAN = 2,
        REQ_INPUT = 3,
        REQ_NUMERIC = 4,
        REQ_ALPHA = 5,
        REQ_AMOUNT = 6,
        REQ_INFO = 7,
    }

    /// <summary>
    /// Item codes run from 0 to 13, then jump to 33 (0x21) and 34 (0x22) for the last two members.
    /// </summary>
    internal enum CmdSeparatedSale
    {
        TRNS_ITEM_NONE = 0,
        TRNS_ITEM_PLUSALE = 1,
        TRNS_ITEM_SECSALE = 2,
        TRNS_ITEM_DISCOUNT = 3,
        TRNS_ITEM_SURCHARGE = 4,
        TRNS_ITEM_VOIDSALE = 5,
        TRNS_ITEM_CORRECTION = 6,
        TRNS_ITEM_SUBTOTAL = 7,
        TRNS_ITEM_CORRECTED = 8,
        TRNS_ITEM_DISCHARGED = 9,
        TRNS_ITEM_PAYCASH = 10,
        TRNS_ITEM_PAYCRD = 11,
        TRNS_ITEM_PAYEXC = 12,
        TRNS_ITEM_PAYOTH = 13,
        TRNS_ITEM_LINE = 33,
        TRNS_ITEM_TOKEN = 34
    }

    internal enum DocumentStatus
    {
        DOC_ST_NONE = 0,
        DOC_ST_SELLING = 1,
        DOC_ST_ADJUSTED = 2,
        DOC_ST_PAYMENT = 3,
        DOC_ST_END = 4
    }

    /// <summary>
    /// Numbering starts at 1, so default(EruCopyType) is 0 and matches no member.
    /// </summary>
    internal enum EruCopyType
    {
        ERU_TYPE_SUMMARY = 1,
        ERU_TYPE_ZR = 2,
        ERU_TYPE_DATE = 3,
        ERU_TYPE_Z_DETAIL = 4,
        ERU_TYPE_RECEIPT_DETAIL = 5,
    }

    /// <summary>
    /// STRT_DOC_END is 12, directly after the last document type, STRT_DOC_E_TICKET at 11.
    /// </summary>
    internal enum StartDocType
    {
        STRT_DOC_RECEIPT = 0,
        STRT_DOC_INVOICE = 1,
        STRT_DOC_E_INVOI = 2,
        STRT_DOC_E_ARCHI = 3,
        STRT_DOC_FOODCHK = 4,
        STRT_DOC_ADVANCE = 5,
        STRT_DOC_TP_BILL = 6,
        STRT_DOC_RETURN_TICKET = 7,
        STRT_DOC_EXPENSE_BILL = 8,
        STRT_DOC_FISCAL_INVOICE = 9,
        STRT_DOC_SELF_EMPLOYMENT_RECEIPT = 10,
        STRT_DOC_E_TICKET = 11,
        STRT_DOC_END = 12
    }

    /// <summary>
    /// Numbering starts at 1, so 0 has no name here either.
    /// </summary>
    internal enum FMCopyType
    {
        FM_TYPE_SUMMARY_ZZ = 1,
        FM_TYPE_DETAIL_ZZ = 2,
        FM_TYPE_SUMMARY_DATE = 3,
        FM_TYPE_DETAIL_DATE = 4
    }
}
