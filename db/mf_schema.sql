-- MF database: schemes, clients and orders.
DROP SCHEMA IF EXISTS public CASCADE;
CREATE SCHEMA public;

CREATE TABLE exchange (nexchangecode int PRIMARY KEY, sexchangename text NOT NULL, ngatewaystatus int NOT NULL DEFAULT 0);
CREATE TABLE amc (samccode text PRIMARY KEY, samcname text NOT NULL);
-- sderivedplan: 'Yes' where the plans of the family are derived plans; stransactionmode: P, D or DP.
CREATE TABLE scheme (
    nschemecode int NOT NULL, nexchangecode int NOT NULL REFERENCES exchange, samccode text NOT NULL REFERENCES amc,
    sschemename text NOT NULL, sfamilycode text NOT NULL, splancode text NOT NULL, splanname text NOT NULL,
    sderivedplan text NOT NULL DEFAULT 'No', srtacode text NOT NULL, scolordescription text, scolorhexcode text,
    stransactionmode text NOT NULL, snav numeric(12, 4), dtnavdate date,
    PRIMARY KEY (nschemecode, nexchangecode));
CREATE TABLE xplaza_scheme (sxplazagroupid text NOT NULL, nschemecode int NOT NULL, PRIMARY KEY (sxplazagroupid, nschemecode));
CREATE TABLE purchase_setting (
    nschemecode int NOT NULL, nexchangecode int NOT NULL, nminpurchaseamountfornewinvestors numeric NOT NULL,
    npurchasemultiplesamountfornewinvestors numeric NOT NULL, naddininvestmentamountforexistinginvestors numeric NOT NULL,
    nadditionallinvestmentmultiplesforexistinginvestors numeric NOT NULL, PRIMARY KEY (nschemecode, nexchangecode));
CREATE TABLE redeem_setting (
    nschemecode int NOT NULL, nexchangecode int NOT NULL, nminredeemamount numeric NOT NULL, nredeemmultiplesamount numeric NOT NULL,
    nminredeemunits numeric NOT NULL, nredeemmultiplesunits numeric NOT NULL, PRIMARY KEY (nschemecode, nexchangecode));
-- stranstype SIP, SWP or STP; startdate: the allowed days as a list, empty for every day.
CREATE TABLE systematic_setting (
    nschemecode int NOT NULL, nexchangecode int NOT NULL, stranstype text NOT NULL, frequency text NOT NULL,
    startdate text NOT NULL DEFAULT '', mininstallmentamount numeric NOT NULL, minnoofinstallment int NOT NULL,
    PRIMARY KEY (nschemecode, nexchangecode, stranstype, frequency));

-- Who signs in (clients, and admin users), and the clients' details.
CREATE TABLE users (
    suserid text NOT NULL, sgroupid text NOT NULL, suniqueid text NOT NULL, sxplazagroupid text NOT NULL,
    sfirstname text NOT NULL DEFAULT '', slastname text NOT NULL DEFAULT '', bactive boolean NOT NULL DEFAULT true,
    bodinuser boolean NOT NULL DEFAULT false, sbsetransactionmode text NOT NULL DEFAULT '', nbseuccmode int NOT NULL DEFAULT 0,
    sdefaultdp text NOT NULL DEFAULT '', PRIMARY KEY (suserid, sgroupid));
CREATE TABLE client_product (suserid text NOT NULL, sgroupid text NOT NULL, nproducttype int NOT NULL);
CREATE TABLE client_exchange (suserid text NOT NULL, sgroupid text NOT NULL, nexchangecode int NOT NULL, bprefexch boolean NOT NULL);
CREATE TABLE folio (sclientaccountno text PRIMARY KEY, suserid text NOT NULL, sgroupid text NOT NULL, samccode text NOT NULL, stransactionmode text NOT NULL);
CREATE TABLE holding (sclientaccountno text NOT NULL REFERENCES folio, nschemecode int NOT NULL, nunits numeric NOT NULL);
CREATE TABLE euin (suserid text NOT NULL, sgroupid text NOT NULL, nexchangecode int NOT NULL, seuincode text NOT NULL, ndefault int NOT NULL);
CREATE TABLE bank (suserid text NOT NULL, sgroupid text NOT NULL, sbankid text NOT NULL, saccountno text NOT NULL, sbankname text NOT NULL, bdefault boolean NOT NULL);
CREATE TABLE brokerage (suserid text NOT NULL, sgroupid text NOT NULL, nbrokeragetype int NOT NULL, npercentage numeric NOT NULL, nflatvalue numeric NOT NULL);
CREATE TABLE mandate (suserid text NOT NULL, sgroupid text NOT NULL, smandatetype text NOT NULL, smandateid text NOT NULL, nbalamount numeric NOT NULL);

-- Orders: a column for each stored property of TransactionDetails.
CREATE TABLE orders (
    transactionseqno serial PRIMARY KEY, lastupdatetime text NOT NULL, xplazastatus text,
    oeuimode text, userid text, groupid text, adminwauserid text, clientipaddress text, serveripaddress text,
    allocationmode text, foliono text, exchangecode int, schemecode text, amccode text, transactiontype text, remarks text,
    transactionmode text, closeaccount text, redeemoption text, switchoption text, units numeric, amount numeric,
    basetransactionseqno text, intransactionseqno text, frequency text, enrolmentperiod int, remainingdues int,
    startingdate text, sipinitialorder boolean, option text, inschemecode text, intransactiontype text, ordertype text,
    triggertype text, autofundallocation int, exchcode int, indextoken int, navindex double precision, euincode text,
    euindeclaration text, bankid text, bankaccountno text, bseuccmode text, mandateid text, subtransactiontype text,
    mandatebalamount double precision, sipfirstordertoday boolean);
