-- Stand-in for the Logistic manager 2007 database, which is not to be had: only the tables and
-- columns that LogisticDBRepository reads, named apart from the own tables so that both can live
-- in one database.

CREATE TABLE lm2007_partners (
    partnerid varchar(20) PRIMARY KEY,
    name      varchar(200) NOT NULL,
    tin       varchar(20) NOT NULL DEFAULT '',
    address   varchar(200) NOT NULL DEFAULT '',
    city      varchar(100) NOT NULL DEFAULT ''
);

CREATE TABLE lm2007_exchangerates (
    currency varchar(3) NOT NULL,
    ratedate date NOT NULL,
    rate     numeric(18, 6) NOT NULL,
    PRIMARY KEY (currency, ratedate)
);

CREATE TABLE lm2007_customstariff (
    tariffno    varchar(10) PRIMARY KEY,
    description varchar(500) NOT NULL,
    dutyrate    numeric(5, 2) NOT NULL
);
