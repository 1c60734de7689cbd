/*
 * Numbers the exchanges and names the positions of the tables in the DataSet that
 * MFManager.GetUserAMCDetails answers.
 */
namespace FT.TradingBL
{
    public enum Exchange
    {
        RTA = 1,
        NSEFPO = 2,
        BSEStAR = 3
    }

    /// <summary>Places of the tables in the DataSet of MFManager.GetUserAMCDetails.</summary>
    public enum TradeTableIndex
    {
        MFSchemeMaster = 0,
        SchemeTransactionSettings = 1,
        UserFolioAllocationList = 2,
        InSchemeList = 3,
        DefaultDP = 4,
        UserExchanges = 5,
        ExchAndPlanDetails = 6,
        /// <summary>
        /// Positions jump from 6 to 11, leaving 7 to 10 without a member.
        /// </summary>
        EUINExchangeList = 11,
        UserBankInfoList = 12,
        UserBrokerageInfo = 13
    }
}
